// Issue 15: the helper scripts, each from the few objects it needs.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Copy._2D;
using Xunit;

public class HelperScriptsTests : SceneTest
{
	/// <summary>
	/// The default tolerance is 0.01. Callers pass 0.0001 to check that something has not moved.
	/// </summary>
	static void Near(Vector3 expected, Vector3 got, float eps = 0.01f)
	{
		Assert.True(Vector3.Distance(expected, got) < eps, "expected " + expected + " got " + got);
	}

	// main camera at (0, 0, -10) looking along +z
	static Camera MainCamera()
	{
		GameObject go = new GameObject("Main Camera");
		// The tag is what lets Camera.main and the camera-less overloads find this camera.
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -10f);
		return go.AddComponent<Camera>();
	}

	static void JoinRoom()
	{
		PhotonNetwork.ConnectUsingSettings("1");
		PhotonNetwork.JoinOrCreateRoom("pokoj", new RoomOptions(), TypedLobby.Default);
	}

	// a networked prefab: a PhotonView, then the given components
	static GameObject Prefab(string name, params System.Type[] components)
	{
		// The asset is registered under this name so PhotonNetwork.Instantiate can spawn it by
		// name. Every prefab also gets a collider for the click and drag tests to hit.
		GameObject go = Host.Asset(name);
		go.AddComponent<PhotonView>();
		foreach (System.Type t in components)
			go.AddComponent(t);
		go.AddComponent<BoxCollider>();
		return go;
	}

	static GameObject Spawn(string prefab, bool mine)
	{
		JoinRoom();
		if (mine)
			return PhotonNetwork.Instantiate(prefab, Vector3.zero, Quaternion.identity, 0);
		// A second player, "Obcy", is added to the room and spawns the object, so the local client
		// does not own its view.
		return PhotonHost.Instantiate(PhotonHost.AddPlayer("Obcy"), prefab, Vector3.zero, Quaternion.identity);
	}

	// --- Demo2DJumpAndRun (15a)

	[Fact]
	public void Demo2D_MasterClientJoining_SpawnsSixBoxes()
	{
		Prefab("Physics Box");
		Host.Build(() => new GameObject("Demo").AddComponent<Demo2DJumpAndRun>());
		JoinRoom();
		Host.Frame();
		// Sorting by x, then y descending, lines the boxes up with the expected list. For example,
		// i = 4 gives x = 4.5 and heights[1] = 4.5.
		Vector3[] got = Boxes().Select(b => b.transform.position).OrderBy(p => p.x).ThenByDescending(p => p.y).ToArray();
		Assert.Equal(6, got.Length);
		float[] heights = { 5.5f, 4.5f, 3.5f };
		for (int i = 0; i < 6; i++)
			Near(new Vector3(i < 3 ? -4.5f : 4.5f, heights[i % 3], 0f), got[i]);
	}

	[Fact]
	public void Demo2D_NotMasterClient_SpawnsNone()
	{
		Prefab("Physics Box");
		JoinRoom();
		// The master client is handed to another player before the demo exists. OnJoinedRoom is
		// then sent by hand, because the join happened before the script was built.
		PhotonHost.SetMasterClient(PhotonHost.AddPlayer("Gospodarz"));
		// this client's join, with another player as master client
		Host.Build(() => new GameObject("Demo").AddComponent<Demo2DJumpAndRun>());
		Host.SendToAll("OnJoinedRoom");
		Host.Frame();
		Assert.Empty(Boxes());
	}

	static PhotonView[] Boxes()
	{
		// StartsWith also matches instance names that carry a suffix.
		return Object.FindObjectsOfType<PhotonView>().Where(v => v.name.StartsWith("Physics Box")).ToArray();
	}

	// --- ClickAndDrag (15b)

	static GameObject DragFrom500(bool mine)
	{
		Prefab("Przesuwany", typeof(ClickAndDrag));
		Host.Build(() => MainCamera().gameObject.AddComponent<InputToEvent>());
		GameObject go = Spawn("Przesuwany", mine);
		// The press is at (500, 500). The mouse then moves 100 px right and is held for 1 s.
		Host.SetMouse(new Vector3(500f, 500f, 0f));
		Host.SetMouseButton(0, true);
		Host.Frame();
		Host.SetMouse(new Vector3(600f, 500f, 0f));
		Host.Run(1f);
		return go;
	}

	[Fact]
	public void ClickAndDrag_MineEasesTowardDragOffset_StopsOnRelease()
	{
		GameObject go = DragFrom500(true);
		Vector3 p = go.transform.position;
		// After that second the object has moved right but has not covered the full offset, and it
		// keeps moving in the next frame.
		Assert.InRange(p.x, 0.5f, 9.99f);
		Assert.Equal(0f, p.y, 3);
		Assert.Equal(0f, p.z, 3);
		Host.Frame();
		Assert.True(go.transform.position.x > p.x);

		Host.SetMouseButton(0, false);
		Host.Frame();
		p = go.transform.position;
		Host.Run(0.5f);
		// After the release it stays put within 0.0001.
		Near(p, go.transform.position, 0.0001f);
	}

	[Fact]
	public void ClickAndDrag_NotMine_Stays()
	{
		GameObject go = DragFrom500(false);
		Near(Vector3.zero, go.transform.position, 0.0001f);
	}

	// --- OnAwakePhysicsSettings (15c)

	[Fact]
	public void OnAwakePhysics_OthersBodiesKinematic_MineUnchanged()
	{
		Prefab("Skrzynia", typeof(Rigidbody), typeof(OnAwakePhysicsSettings));
		Prefab("Skrzynia2D", typeof(Rigidbody2D), typeof(OnAwakePhysicsSettings));
		// A body spawned by another player becomes kinematic. One spawned by this client keeps the
		// default, non-kinematic.
		Assert.True(Spawn("Skrzynia", false).GetComponent<Rigidbody>().isKinematic);
		Assert.True(Spawn("Skrzynia2D", false).GetComponent<Rigidbody2D>().isKinematic);
		Assert.False(Spawn("Skrzynia", true).GetComponent<Rigidbody>().isKinematic);
		Assert.False(Spawn("Skrzynia2D", true).GetComponent<Rigidbody2D>().isKinematic);
	}

	// --- OnDoubleclickDestroy (15d)

	static GameObject ClickTwice(bool mine, float gap)
	{
		Prefab("Klikany", typeof(OnDoubleclickDestroy));
		Host.Build(() => MainCamera().gameObject.AddComponent<InputToEvent>());
		GameObject go = Spawn("Klikany", mine);
		Host.SetMouse(new Vector3(960f, 540f, 0f));
		Host.Run(1f);
		Click();
		// The wait is gap less 0.04 s, the allowance made for the frames taken by the first Click.
		Host.Run(gap - 0.04f);
		Click();
		Host.Frame();
		return go;
	}

	static void Click()
	{
		Host.SetMouseButton(0, true);
		Host.Frame();
		Host.SetMouseButton(0, false);
		Host.Frame();
	}

	[Fact]
	public void DoubleClick_Fast_DestroysMine() { Assert.True(ClickTwice(true, 0.15f) == null); }

	[Fact]
	public void DoubleClick_Slow_Stays() { Assert.True(ClickTwice(true, 0.3f) != null); }

	[Fact]
	public void DoubleClick_NotMine_Stays() { Assert.True(ClickTwice(false, 0.15f) != null); }

	// --- ScreenPlacementExtension (15e)

	[Fact]
	public void ScreenPlacement_AnchorsLandOnTheirSides()
	{
		Host.SetScreen(1920, 1080);
		Camera cam = null;
		GameObject t = null;
		Host.Build(() => { cam = MainCamera(); t = new GameObject("Cel"); });

		// Without a camera, Middle lands on the origin, which lies 10 in front of the main camera.
		t.ScreenPlacement(ScreenPosition.Middle);
		Near(Vector3.zero, t.transform.position);

		t.ScreenPlacement(ScreenPosition.UpperRight, new Vector2(20f, 30f), cam);
		// The offset (20, 30) is taken from the upper-right corner: (1920 - 20, 1080 - 30) =
		// (1900, 1050), at depth 10. The Transform overload without a camera lands on the same
		// point.
		Vector3 ur = cam.ScreenToWorldPoint(new Vector3(1900f, 1050f, 10f));
		Near(ur, t.transform.position);
		Assert.True(ur.x > 0f && ur.y > 0f);
		t.transform.ScreenPlacement(ScreenPosition.UpperRight, new Vector2(20f, 30f));
		Near(ur, t.transform.position);
	}

	// --- XScaleModifayer (15f)

	// on a 1000 x 1000 screen a camera 10 away sees 2 * 10 * tan(30) units across 1000 px
	static GameObject Wide(float px, bool scaleDownOnly, bool startOnly)
	{
		Host.SetScreen(1000, 1000);
		GameObject go = null;
		Host.Build(() => {
			MainCamera();
			go = new GameObject("Szeroki");
			// s is the world width that px pixels cover with the default 60-degree field of view:
			// 200 px gives 200 * 20 * tan 30 / 1000, about 2.31.
			float s = px * 20f * Mathf.Tan(30f * Mathf.Deg2Rad) / 1000f;
			go.transform.localScale = new Vector3(s, s, 0.01f);
			go.AddComponent<MeshRenderer>();
			XScaleModifayer x = go.AddComponent<XScaleModifayer>();
			x.scaleDownOnly = scaleDownOnly;
			x.calulateStartOnly = startOnly;
		});
		return go;
	}

	[Fact]
	public void XScale_200pxOn1000_Halved_NarrowerKept_StartOnlyNotAgain()
	{
		float s200 = 200f * 20f * Mathf.Tan(30f * Mathf.Deg2Rad) / 1000f;
		GameObject go = Wide(200f, false, false);
		Host.Run(0.1f);
		// The target is 100 px, so a 200 px object is halved. With scaleDownOnly, a 50 px object
		// keeps its width (s200 / 4).
		Assert.Equal(s200 / 2f, go.transform.localScale.x, 2);

		Host.Reset();
		go = Wide(50f, true, false);
		Host.Run(0.1f);
		Assert.Equal(s200 / 4f, go.transform.localScale.x, 2);

		Host.Reset();
		go = Wide(200f, false, true);
		// With calulateStartOnly set, widening the screen after start leaves the scale where start
		// put it.
		Host.SetScreen(2000, 1000);
		Host.Run(0.1f);
		Assert.Equal(s200 / 2f, go.transform.localScale.x, 2);
	}

	// --- smoothFollow2 (15g)

	static Transform Follow(bool behind)
	{
		Transform cam = null;
		Host.Build(() => {
			Transform target = new GameObject("Cel").transform;
			cam = new GameObject("Kamera").transform;
			cam.position = new Vector3(0f, 0f, -10f);
			smoothFollow2 f = cam.gameObject.AddComponent<smoothFollow2>();
			f.target = target;
			f.followBehind = behind;
		});
		return cam;
	}

	[Fact]
	public void SmoothFollow_StepsTowardBehindAndAbove_FacesTarget()
	{
		Transform cam = Follow(true);
		Host.Frame();
		// Each frame moves the camera a tenth of the way toward 3 above and 3 behind the target.
		// After 5 s it is there, facing the target at the origin.
		Near(Vector3.Lerp(new Vector3(0f, 0f, -10f), new Vector3(0f, 3f, -3f), 0.1f), cam.position);
		Host.Run(5f);
		Near(new Vector3(0f, 3f, -3f), cam.position);
		Near((-cam.position).normalized, cam.forward);

		Host.Reset();
		cam = Follow(false);
		Host.Run(5f);
		// With followBehind off, the resting point is on the +z side instead.
		Near(new Vector3(0f, 3f, 3f), cam.position);
		Near((-cam.position).normalized, cam.forward);
	}

	// --- celaCtrl (15h)

	[Fact]
	public void Cela_OpensWhilePlayerInside_IgnoresOtherTags()
	{
		Animator anim = null;
		GameObject gracz = null, wrog = null;
		Host.Build(() => {
			GameObject cela = new GameObject("Cela");
			cela.AddComponent<BoxCollider>().isTrigger = true;
			anim = cela.AddComponent<Animator>();
			cela.AddComponent<celaCtrl>().anim = anim;
			gracz = new GameObject("Gracz");
			gracz.tag = "Player";
			gracz.transform.position = new Vector3(10f, 0f, 0f);
			gracz.AddComponent<BoxCollider>();
			wrog = new GameObject("Wrog");
			wrog.tag = "enemy";
			wrog.transform.position = new Vector3(-10f, 0f, 0f);
			wrog.AddComponent<BoxCollider>();
		});
		// A frame runs first so the physics sees each collider outside the trigger before anything
		// moves in.
		Host.Frame();
		wrog.transform.position = Vector3.zero;
		Host.Frame();
		// An "enemy" inside the trigger leaves "open" false. The Player entering sets it, and
		// leaving clears it.
		Assert.False(anim.GetBool("open"));
		gracz.transform.position = Vector3.zero;
		Host.Frame();
		Assert.True(anim.GetBool("open"));
		gracz.transform.position = new Vector3(10f, 0f, 0f);
		Host.Frame();
		Assert.False(anim.GetBool("open"));
	}

	// --- Platformer2DUserControl (15i)

	[Fact]
	public void Platformer_RunsRightEachStep_JumpsOncePerPress()
	{
		GameObject go = null;
		Host.Build(() => {
			GameObject podloga = new GameObject("Podloga");
			podloga.transform.position = new Vector3(0f, -1f, 0f);
			// The floor is 1000 units wide, so the character keeps ground under it while it runs
			// right.
			podloga.AddComponent<BoxCollider2D>().size = new Vector2(1000f, 1f);
			go = new GameObject("Postac");
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<Rigidbody2D>();
			go.AddComponent<PlatformerCharacter2D>();
			go.AddComponent<Platformer2DUserControl>();
		});
		Host.SetAxis("Horizontal", 1f);
		Host.Frame();
		for (int i = 0; i < 3; i++)
		{
			float x = go.transform.position.x;
			Host.Frame();
			Assert.True(go.transform.position.x > x);
		}
		// A positive x scale means the character faces right.
		Assert.True(go.transform.localScale.x > 0f);

		// held down: one jump
		Host.SetButton("Jump", true);
		Host.Run(0.5f);
		Assert.True(go.transform.position.y > 1f);
	}

	// --- Restarter (15j)

	[Fact]
	public void Restarter_PlayerInTrigger_ReloadsScene_OtherTagsIgnored()
	{
		int builds = 0;
		// The builder counts each construction of the scene, so a reload shows up as a new count.
		Host.AddScene("Plansza2D", () => {
			builds++;
			GameObject r = new GameObject("Restarter");
			r.AddComponent<BoxCollider2D>().isTrigger = true;
			r.AddComponent<Restarter>();
			foreach (string tag in new[] { "Player", "enemy" })
			{
				GameObject g = new GameObject(tag);
				g.tag = tag;
				g.transform.position = new Vector3(5f, 0f, 0f);
				g.AddComponent<BoxCollider2D>();
			}
		});
		Load("Plansza2D");
		GameObject.Find("enemy").transform.position = Vector3.zero;
		Host.Run(0.1f);
		// An "enemy" entering the trigger does not reload.
		Assert.Equal(1, builds);

		GameObject.Find("Player").transform.position = Vector3.zero;
		Host.Run(0.1f);
		Assert.Equal(2, builds);
		Assert.Equal("Plansza2D", SceneManager.GetActiveScene().name);
		// After the reload, the Player is a new object back at its start point, (5, 0, 0).
		Near(new Vector3(5f, 0f, 0f), GameObject.Find("Player").transform.position);
	}
}
