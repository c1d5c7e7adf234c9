// Issue 13: the vehicles of the "Multiplayer" scene: boarding, driving, robot, tank, airplane, damage, vehicle guns.
using System.Linq;
using Examples.Scenes.TouchpadCamera;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test joins as player "1", moves the character or clicks UI buttons through Host, advances
/// time with Host.Frame or Host.Run, and then checks the state of the vehicle's carTrigger, the
/// character and the camera rig.
/// </summary>
public class VehicleTests : SceneTest
{
	/// <summary>
	/// Set by Join; every test reaches Join, directly or through Approach, Board or Guns, before
	/// any helper reads m or cs.
	/// </summary>
	mainCharacterCtrlMulti m;
	/// <summary>
	/// Holds the button arrays (accel, airplaneCtrl) that the driving and flying tests press and
	/// release.
	/// </summary>
	carSetup cs;

	void Join()
	{
		m = Join("1");
		cs = m.GetComponent<carSetup>();
	}

	// my player walks up to the vehicle, 2.5 behind its centre
	carTrigger Approach(string vehicle)
	{
		Join();
		var ct = GameObject.Find(vehicle).GetComponent<carTrigger>();
		// Puts the character at height 1, 2.5 behind the vehicle on z, so it stands inside the
		// vehicle's trigger.
		m.transform.position = new Vector3(ct.transform.position.x, 1, ct.transform.position.z - 2.5f);
		// One frame lets the trigger register the character's collider before the caller presses
		// the in button.
		Host.Frame();
		return ct;
	}

	carTrigger Board(string vehicle)
	{
		var ct = Approach(vehicle);
		// The same carIn button both boards and leaves; its label switches between "IN" and "OUT".
		Press(m.carIn);
		return ct;
	}

	static void Press(GameObject button)
	{
		// The extra frame makes the click's effects visible to the assertions that follow.
		Host.Click(button.GetComponent<Button>());
		Host.Frame();
	}

	/// <summary>
	/// The camera's parent carries the RotationConstraint and RotateCamera components that boarding
	/// turns off and leaving turns back on.
	/// </summary>
	Transform Rig { get { return m.cam.transform.parent; } }
	/// <summary>
	/// Reads the label on the in button's first child: "IN" outside a vehicle, "OUT" aboard.
	/// </summary>
	string InText { get { return m.carIn.transform.GetChild(0).GetComponent<Text>().text; } }

	/// <summary>
	/// Only objects with a PhotonView are counted, matched by prefab name plus the "(Clone)"
	/// suffix; for example, Count("naboj") finds "naboj(Clone)".
	/// </summary>
	static int Count(string name) { return Object.FindObjectsOfType<PhotonView>().Count(v => v.name == name + "(Clone)"); }

	/// <summary>
	/// Vectors match within 0.01 units; on failure the message shows both values.
	/// </summary>
	static void Near(Vector3 a, Vector3 b) { Assert.True(Vector3.Distance(a, b) < 0.01f, a + " vs " + b); }

	// the player sits in the vehicle: under it, bar and model hidden, controller and trigger off, "OUT"
	void AssertAboard(carTrigger ct)
	{
		// Boarding must leave this client as the owner of the vehicle's PhotonView.
		Assert.True(ct.pv.isMine);
		Assert.Same(ct.transform, m.transform.parent);
		Assert.False(m.pasekEnergii.activeSelf);
		Assert.False(m.ren.gameObject.activeSelf);
		Assert.False(m._rBody.enabled);
		Assert.False(ct.sc.enabled);
		Assert.Equal("OUT", InText);
		Assert.False(Rig.GetComponent<RotationConstraint>().enabled);
	}

	// left: the character free and back, the trigger on, "IN", the rig back with the player
	void AssertLeft(carTrigger ct)
	{
		Assert.Null(m.transform.parent);
		Assert.True(m.pasekEnergii.activeSelf);
		Assert.True(m.ren.gameObject.activeSelf);
		Assert.True(m._rBody.enabled);
		Assert.True(ct.sc.enabled);
		Assert.Equal("IN", InText);
		Assert.True(Rig.GetComponent<RotationConstraint>().enabled);
		Assert.True(Rig.GetComponent<RotateCamera>().enabled);
		Assert.Same(m.transform, Rig.GetComponent<RotateCamera>().obrotPostaci);
		Assert.True(m.UIGry.activeSelf);
		Assert.True(m.robotObjsToDisable.All(g => g.activeSelf));
		Assert.False(m.carCtrl.activeSelf);
		// Leaving must restore the camera child's local offset to (0, 0.38, -1.79).
		Near(new Vector3(0, 0.38f, -1.79f), m.cam.transform.GetChild(0).localPosition);
	}

	[Fact]
	public void Approach_EnteringTrigger_ListsPlayerAndShowsIn_LeavingHides()
	{
		var ct = Approach("car");

		Assert.Equal(new Collider[] { m._rBody }, ct.allColl);
		Assert.Same(ct.pv, cs.pvOfCar);
		Assert.True(m.carIn.activeSelf);

		// Keeps the boarding spot so the second half of the test can return to it.
		var przy = m.transform.position;
		// (0, 1, -10) lies outside the trigger, so leaving must empty allColl and hide the button.
		m.transform.position = new Vector3(0, 1, -10);
		Host.Frame();
		Assert.Empty(ct.allColl);
		Assert.False(m.carIn.activeSelf);

		// Ola comes, then I; she goes and I board: her button stays hidden
		var ola = PhotonHost.Instantiate(PhotonHost.AddPlayer("Ola"), Scenes.GraczMulti, przy, Quaternion.identity).GetComponent<mainCharacterCtrlMulti>();
		Host.Frame();
		m.transform.position = przy;
		ola.transform.position = new Vector3(0, 1, -10);
		Host.Frame();
		Press(m.carIn);
		Assert.False(ola.carIn.activeSelf);
	}

	[Fact]
	public void Car_Board_ButtonsDriveAndTurnIt_Leave_RestoresAll()
	{
		var ct = Board("car");
		var car = ct.GetComponent<VehicleControl>();
		var vc = m.cam.transform.GetChild(0).GetComponent<VehicleCamera>();

		AssertAboard(ct);
		Assert.False(Rig.GetComponent<RotateCamera>().enabled);
		Assert.False(m.UIGry.activeSelf);
		Assert.True(m.carCtrl.activeSelf);
		Assert.True(vc.enabled);
		Assert.Same(ct.transform, vc.target);

		// accel[0] drives forward, [1] reverses, [2] steers +1 and [3] steers -1; each flag is set
		// on press and cleared on release.
		Host.Press(cs.accel[0].gameObject);
		Assert.Equal(1, car.accel);
		Host.Run(1);
		Host.Release(cs.accel[0].gameObject);
		Assert.Equal(0, car.accel);
		float z = ct.transform.position.z;
		Assert.True(z > 5, "forward " + z);
		// Because the character is parented to the car, it rides along at x 10 and 2.5 behind the
		// car's z.
		Near(new Vector3(10, 1, z - 2.5f), m.transform.position);
		// The vehicle camera must sit vc.distance behind the car along its forward axis and
		// vc.height above it.
		Near(ct.transform.position - ct.transform.forward * vc.distance + Vector3.up * vc.height, vc.transform.position);

		Host.Press(cs.accel[1].gameObject);
		Assert.Equal(-1, car.back);
		Host.Run(0.5f);
		Host.Release(cs.accel[1].gameObject);
		Assert.Equal(0, car.back);
		Assert.True(ct.transform.position.z < z - 2, "back " + ct.transform.position.z);

		Host.Press(cs.accel[2].gameObject);
		Assert.Equal(1, car.steer);
		Host.Run(0.5f);
		Host.Release(cs.accel[2].gameObject);
		// Half a second of right steering gives 30 degrees; one second of left steering then gives
		// 330, that is 30 - 60 = -30.
		Assert.Equal(30, ct.transform.eulerAngles.y, 1);
		Host.Press(cs.accel[3].gameObject);
		Assert.Equal(-1, car.steer);
		Host.Run(1);
		Host.Release(cs.accel[3].gameObject);
		Assert.Equal(330, ct.transform.eulerAngles.y, 1);

		Press(m.carIn);
		AssertLeft(ct);
		Assert.False(vc.enabled);
	}

	[Fact]
	public void Robot_Board_Walks_AimsAtVehiclePartOrVisiblePlayer_Leave()
	{
		var ct = Board("robot");
		var s = m.strzelanieZrobota.GetComponent<strzelanieZrobota_multi>();
		var sf = m.cam.transform.GetChild(0).GetComponent<smoothFollow2>();
		// lufa0 is the first gun's barrel, used to check aim at the second player.
		var lufa0 = ct.robot.GetChild(0).GetChild(0);

		AssertAboard(ct);
		Assert.True(m.robotObjsToDisable.All(g => !g.activeSelf));
		Assert.True(m.strzelanieZrobota.activeSelf);
		Assert.Same(ct.robot, s.robot);
		Assert.True(ct.chCtrl.enabled);
		Assert.Same(ct.transform, Rig.GetComponent<RotateCamera>().obrotPostaci);
		Assert.True(sf.enabled);
		Assert.Same(ct.transform.GetChild(0), sf.target);

		Host.SetAxis("Vertical", 1);
		Host.Run(0.5f);
		Assert.True(ct.mojAnimator.GetBool("biegnie"));
		// z is compared to 5 with zero decimal places of precision.
		Assert.Equal(5, ct.transform.position.z, 0);
		Host.SetAxis("Vertical", 0);
		Host.Frame();
		Assert.False(ct.mojAnimator.GetBool("biegnie"));

		// the car's body 40 ahead
		var car = GameObject.Find("car").transform;
		// cel is the car's body part; the robot's guns and crosshair must lock onto it.
		var cel = car.GetChild(0).GetChild(1);
		car.position = ct.transform.position + new Vector3(0, 0, 40);
		Host.Frame();
		// Each of the three guns must point from its barrel straight at the target.
		for (int i = 0; i < 3; i++)
		{
			var t = ct.robot.GetChild(i).GetChild(0);
			Near((cel.position - t.position).normalized, t.forward);
		}
		// The crosshair must sit at the target's screen position under the main camera.
		Near(Camera.main.WorldToScreenPoint(cel.position), m.celownik.position);

		// another player ahead, in the follow camera's view
		car.position = new Vector3(10, 0, 0);
		var inny = PhotonHost.Instantiate(PhotonHost.AddPlayer("Ola"), Scenes.GraczMulti, ct.transform.position + new Vector3(0, 1, 30), Quaternion.identity);
		Host.Run(1);
		Near((inny.transform.position - lufa0.position).normalized, lufa0.forward);

		Press(m.carIn);
		AssertLeft(ct);
		Assert.False(ct.chCtrl.enabled);
		Assert.False(m.strzelanieZrobota.activeSelf);
		Assert.False(sf.enabled);
		// After leaving, the crosshair returns to its local origin.
		Near(Vector3.zero, m.celownik.localPosition);
	}

	[Fact]
	public void Tank_Board_CarControlsAndTurret_Leave_RestoresAll()
	{
		var ct = Board("tank");
		var vc = m.cam.transform.GetChild(0).GetComponent<VehicleCamera>();

		AssertAboard(ct);
		Assert.True(m.robotObjsToDisable.All(g => !g.activeSelf));
		Assert.True(m.carCtrl.activeSelf);
		Assert.True(m.strzelanieZczolgu.activeSelf);
		Assert.Same(ct.robot, m.strzelanieZczolgu.GetComponent<strzelanieZrobota_multi>().robot);
		Assert.False(m.joystick.activeSelf);
		Assert.False(m.touchpad.activeSelf);
		Assert.True(vc.enabled);
		Assert.Same(ct.transform, vc.target);
		// tankCtrl: the crosshair put up while colliders are ahead (the ground always is)
		Near(new Vector3(0, 100, 0), m.celownik.localPosition);

		// The tank reuses the car's accel buttons; half a second forward must carry it past z 23.
		Host.Press(cs.accel[0].gameObject);
		Host.Run(0.5f);
		Assert.True(ct.transform.position.z > 23);

		Press(m.carIn);
		AssertLeft(ct);
		Assert.False(vc.enabled);
		Assert.False(m.strzelanieZczolgu.activeSelf);
		Assert.True(m.joystick.activeSelf);
		Assert.True(m.touchpad.activeSelf);
		Near(Vector3.zero, m.celownik.localPosition);
	}

	[Fact]
	public void Airplane_Board_PropellerOneGun_Flies_Leave_Lands()
	{
		var ct = Board("airplane");
		var ac = ct.GetComponent<airplaneCtrl>();
		var smiglo = ct.transform.GetChild(2).GetComponent<Animator>();
		var panel = m.airplaneCtrls.transform;

		AssertAboard(ct);
		Assert.True(ac.enabled);
		Assert.True(smiglo.enabled);
		Assert.True(m.airplaneCtrls.activeSelf);
		// Panel child 4 holds the twin-gun set and stays hidden here; child 3 holds the single gun
		// joined to ct.robot.
		Assert.False(panel.GetChild(4).gameObject.activeSelf);
		Assert.Same(ct.robot, panel.GetChild(3).GetComponent<strzelanieZrobota_multi>().robot);
		// The character's child 3 is shown on this airplane and hidden when f16 is set.
		Assert.True(m.transform.GetChild(3).gameObject.activeSelf);
		Assert.False(m.joystick.activeSelf);
		Assert.False(m.touchpad.activeSelf);
		Assert.Same(ct.transform.GetChild(0), m.cam.transform.GetChild(0).GetComponent<smoothFollow2>().target);

		// airplaneCtrl[0] is pressed and never released; after one second the plane is at (20, 6,
		// 40).
		Host.Press(cs.airplaneCtrl[0].gameObject);
		Host.Run(1);
		Near(new Vector3(20, 6, 40), ct.transform.position);
		Host.Press(cs.airplaneCtrl[1].gameObject);
		Host.Run(1);
		Host.Release(cs.airplaneCtrl[1].gameObject);
		// One second on airplaneCtrl[1] turns the plane to 45 degrees; one second on
		// airplaneCtrl[2] brings it back to 0.
		Assert.Equal(45, ct.transform.eulerAngles.y, 1);
		Host.Press(cs.airplaneCtrl[2].gameObject);
		Host.Run(1);
		Host.Release(cs.airplaneCtrl[2].gameObject);
		Assert.Equal(0, ct.transform.eulerAngles.y, 1);

		Press(m.carIn);
		AssertLeft(ct);
		Assert.False(m.airplaneCtrls.activeSelf);
		Assert.False(smiglo.enabled);
		// airplaneCtrl stays enabled after leaving, so the plane comes down; within 4 seconds it
		// is off and the plane rests at height 1.
		Assert.True(ac.enabled);
		Host.Run(4);
		Assert.False(ac.enabled);
		Assert.Equal(1, ct.transform.position.y, 2);
	}

	[Fact]
	public void Airplane_F16_TwoGunsOfPanel4_SeatHidden()
	{
		var ct = Approach("airplane");
		// f16 is set before the press because the boarding click decides which gun panel to show.
		ct.GetComponent<airplaneCtrl>().f16 = true;
		Press(m.carIn);
		var f16 = m.airplaneCtrls.transform.GetChild(4);

		Assert.True(f16.gameObject.activeSelf);
		Assert.Same(ct.robot, f16.GetChild(0).GetComponent<strzelanieZrobota_multi>().robot);
		Assert.Same(ct.robot, f16.GetChild(1).GetComponent<strzelanieZrobota_multi>().robot);
		Assert.False(m.transform.GetChild(3).gameObject.activeSelf);
	}

	[Fact]
	public void Damage_Type0MinusOne_Type1MinusTen_BarFollows()
	{
		var ct = Approach("tank");
		// Type 0 takes 1 hp and type 1 takes 10; the bar's x scale is hp/100, so 100 becomes 99
		// (0.99) and then 89 (0.89).
		ct.pv.RPC("hpMaszyna", PhotonTargets.AllBuffered, (byte)0);
		Assert.Equal(99, ct.hpValue);
		Assert.Equal(0.99f, ct.pasekHP.localScale.x, 4);
		ct.pv.RPC("hpMaszyna", PhotonTargets.AllBuffered, (byte)1);
		Assert.Equal(89, ct.hpValue);
		Assert.Equal(0.89f, ct.pasekHP.localScale.x, 4);
	}

	[Fact]
	public void Damage_CarWithMeAboard_PutsMeOut_Explodes_GoneAfterHalfSecond()
	{
		var ct = Board("car");
		var go = ct.gameObject;
		// With 10 hp, a single type 1 hit (-10) destroys the car.
		ct.hpValue = 10;

		// a grenade goes off beside it (type 1)
		PhotonNetwork.Instantiate("bronie/granat", ct.transform.position + new Vector3(2, 0.2f, 0), Quaternion.identity, 0).GetComponent<obiektRzucany>().multi = true;
		Host.Run(3.02f);
		Assert.Null(m.transform.parent);
		Assert.Equal("IN", InText);
		Assert.False(m.carIn.activeSelf);
		// A destroyed vehicle loses its trigger, Rigidbody and body MeshCollider, so it can no
		// longer be boarded.
		Assert.Null(go.GetComponent<SphereCollider>());
		Assert.Null(go.GetComponent<Rigidbody>());
		Assert.Null(go.transform.GetChild(0).GetChild(1).GetComponent<MeshCollider>());
		Assert.NotNull(GameObject.Find("effectExplosion(Clone)"));
		// The object still exists 0.44 s after the check and is gone 0.1 s later, about half a
		// second after the explosion.
		Host.Run(0.44f);
		Assert.True(go != null);
		Host.Run(0.1f);
		Assert.True(go == null);
	}

	[Fact]
	public void Damage_RobotWithPlayerNearby_HidesIn_PartsFlyOff_GoneAfter15s()
	{
		var ct = Approach("robot");
		var go = ct.gameObject;
		var parts = ct.robotParts;
		// With 1 hp, the first type 0 hit destroys the robot; the second hit must not spawn a
		// second explosion.
		ct.hpValue = 1;

		ct.pv.RPC("hpMaszyna", PhotonTargets.AllBuffered, (byte)0);
		Host.Frame();
		ct.pv.RPC("hpMaszyna", PhotonTargets.AllBuffered, (byte)0);
		Assert.Single(Object.FindObjectsOfType<GameObject>(), g => g.name == "effectExplosion(Clone)");
		Assert.False(m.carIn.activeSelf);
		Assert.Null(go.GetComponent<CharacterController>());
		// Every part is untagged and given a Rigidbody so it can fly off.
		Assert.All(parts, p => Assert.Equal("Untagged", p.tag));
		Assert.All(parts, p => Assert.NotNull(p.GetComponent<Rigidbody>()));
		// The robot and its parts last about 15 seconds: still present at 14.8 s and gone at 15.1
		// s.
		Host.Run(14.8f);
		Assert.True(go != null);
		Host.Run(0.3f);
		Assert.True(go == null);
		Assert.All(parts, p => Assert.True(p == null));
	}

	// my gun panel, joined to that vehicle's guns as boarding does
	strzelanieZrobota_multi Guns(string vehicle)
	{
		// Activates the gun panel and joins it to the vehicle's guns without boarding.
		Join();
		m.strzelanieZrobota.SetActive(true);
		var s = m.strzelanieZrobota.GetComponent<strzelanieZrobota_multi>();
		s.robot = GameObject.Find(vehicle).GetComponent<carTrigger>().robot;
		return s;
	}

	[Fact]
	public void Guns_Robot_ButtonHeld_OneGunEach005s_ReleasedStops_TargetAndReset()
	{
		var s = Guns("robot");
		var spust = s.transform.Find("spust").gameObject;

		Host.Press(spust);
		// The first press fires at once: one bullet and one muzzle flash.
		Assert.Equal(1, Count("naboj"));
		Assert.Equal(1, Count("FxMachinecunMuzzleFlash"));
		Host.Run(0.2f);
		// After 0.2 s there are four bullets, and each of the three barrel muzzles appears among
		// their spawn points.
		Assert.Equal(4, Count("naboj"));
		var pos = Object.FindObjectsOfType<PhotonView>().Where(v => v.name == "naboj(Clone)").Select(v => v.transform.position).ToList();
		for (int i = 0; i < 3; i++)
			Assert.Contains(s.robot.GetChild(i).GetChild(0).position, pos);
		Host.Release(spust);
		Host.Run(1);
		// Releasing stops fire: a further second adds no bullets.
		Assert.Equal(4, Count("naboj"));

		var cel = GameObject.Find("tank").transform;
		// setTarget(true) aims all three barrels at the tank; setTarget(false) resets barrel 0 to
		// (0, 180, 0) and barrel 1 to zero.
		s.setTarget(true, cel);
		for (int i = 0; i < 3; i++)
		{
			var t = s.robot.GetChild(i).GetChild(0);
			Near((cel.position - t.position).normalized, t.forward);
		}
		s.setTarget(false, null);
		Near(new Vector3(0, 180, 0), s.robot.GetChild(0).GetChild(0).localEulerAngles);
		Near(Vector3.zero, s.robot.GetChild(1).GetChild(0).localEulerAngles);
	}

	[Fact]
	public void Guns_PlaneBomb_HurtsTheBotAndPlayerBesideIt()
	{
		var s = Guns("airplane");
		var bot = GameObject.Find("enemy 1_bot").GetComponent<enemyCtrl>();
		// The bot's behaviour is set to neutralny before it is placed 3 units from the bomb's drop
		// area.
		bot.mojeZachowanie = enemyCtrl.zachowanie.neutralny;
		bot.transform.position = new Vector3(23, 0, 17);
		m.transform.position = new Vector3(20, 1, 16);
		// After 3.1 s the bomb has cost the bot 10 hp and the nearby player between 5 and 9.
		s.zrzucBombe();
		Host.Run(3.1f);
		Assert.Equal(90, bot.hp);
		Assert.InRange(m.hpWartosc, 91, 95);
	}

	[Fact]
	public void Guns_F16Rockets_Bomb2sLockout_TankShotAndAim()
	{
		var s = Guns("airplane");

		s.strzelajZf16();
		Host.Run(0.28f);
		s.przestanStrzelac();
		// 0.28 s of F16 gun fire gives three bullets; 0.52 s of rockets gives two, and none are
		// added after stopping.
		Assert.Equal(3, Count("naboj"));
		s.startRockets();
		Host.Run(0.52f);
		s.przestanStrzelac();
		Assert.Equal(2, Count("MissilePodMissileMulti"));
		Host.Run(1);
		Assert.Equal(2, Count("MissilePodMissileMulti"));

		s.zrzucBombe();
		// A second drop right after the first is ignored; a drop at 1.9 s is still ignored and one
		// at 2.1 s works, a 2 s lockout.
		s.zrzucBombe();
		Assert.Equal(1, Count("granat"));
		Host.Run(1.9f);
		s.zrzucBombe();
		Assert.Equal(1, Count("granat"));
		Host.Run(0.2f);
		s.zrzucBombe();
		Assert.Equal(2, Count("granat"));

		// Switching the panel to the tank's guns; wylot is the tank's muzzle.
		s.robot = GameObject.Find("tank").GetComponent<carTrigger>().robot;
		var wylot = s.robot.GetChild(0).GetChild(0);
		int przed = Count("naboj");
		s.strzelajZczolgu();
		Host.Run(1.1f);
		s.przestanStrzelac();
		// 1.1 s of tank fire adds three bullets.
		Assert.Equal(przed + 3, Count("naboj"));
		var cel = GameObject.Find("car").transform;
		s.setTargetTank(true, cel);
		// setTargetTank(true) points the muzzle at the car; setTargetTank(false) resets it to (0,
		// 0, 90).
		Near((cel.position - wylot.position).normalized, wylot.forward);
		s.setTargetTank(false, null);
		Near(new Vector3(0, 0, 90), wylot.localEulerAngles);
	}
}
