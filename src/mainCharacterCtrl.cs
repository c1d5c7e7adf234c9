/*
 * Moves the player's CharacterController from CnControls joystick axes in two modes, walking and
 * jetpack flight, and raises the player with a coroutine for jumps. FixedUpdate sets the "biegnie"
 * flag on the shared animator in globalData.dane and adds a fixed downward move unless a rise is
 * in progress. It also drains all HP once the player falls below the height that
 * instalujDaneMulti.Start stored. podskok and jetpack both start lecDoGory, which sets koniecSkoku
 * to turn off that downward pull while the player rises.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mainCharacterCtrl : MonoBehaviour
{
    private CharacterController _rBody;
    public float _speedMovement;
    private GameObject mainCamera;
    public float rotateSpeed;
    RaycastHit hit;

    public GameObject skok;

    bool jetpackBool;

    public GameObject cameraDie;
    public GameObject UIGry;

    private void OnEnable()
    {
        _rBody = GetComponent<CharacterController>();

        // Resets the stat counters each time this component is enabled.
        PlayerPrefs.SetInt("expGained", 0);
        PlayerPrefs.SetInt("coinsEarned", 0);
        PlayerPrefs.SetInt("killedEnemies", 0);
    }

    private void FixedUpdate()
    {
        // The vertical joystick axis is later used as forward (z), not as height.
        Vector3 movement = new Vector3(CnControls.CnInputManager.GetAxis("Horizontal"), CnControls.CnInputManager.GetAxis("Vertical"), 0.0f);

        if (movement.sqrMagnitude > 0.001f && !jetpackBool)
        {
            if (!globalData.dane.animatorGlownejPostaci.GetBool("biegnie"))
            {
                globalData.dane.animatorGlownejPostaci.SetBool("biegnie", true);
            }

            // SimpleMove ignores y and applies gravity itself. The extra Move adds more downward
            // pull unless a rise is in progress.
            _rBody.SimpleMove((transform.TransformDirection(movement.x, 0, movement.y)) * _speedMovement);

            if (!koniecSkoku)
            {
                _rBody.Move(Vector3.down * 9.81f * Time.deltaTime);
            }
        }
        else if (movement.sqrMagnitude > 0.001f && jetpackBool)
        {
            if (!globalData.dane.animatorGlownejPostaci.GetBool("biegnie"))
            {
                globalData.dane.animatorGlownejPostaci.SetBool("biegnie", true);
            }

            // In jetpack mode the player moves 0.25 units per physics step along the camera's
            // axes. No downward move is applied, so the player keeps its height, and it does not
            // move at all without input.
            _rBody.Move((Camera.main.transform.TransformDirection(movement.x, 0, movement.y)) * 0.25f);
        }
        else if (!jetpackBool && globalData.dane.animatorGlownejPostaci != null)
        {
            if (globalData.dane.animatorGlownejPostaci.GetBool("biegnie"))
            {
                globalData.dane.animatorGlownejPostaci.SetBool("biegnie", false);
            }

            if (!koniecSkoku)
            {
                _rBody.Move(Vector3.down * 9.81f * Time.deltaTime);
            }
        }

        if (transform.position.y <= globalData.dane.ponizejPowierzchni)
        {
            // Passing the negative of the current HP brings HP to zero.
            globalData.dane.hpGracza(-globalData.dane.hpWartosc);
        }
    }

    float yPos;
    float wartoscPodskoku;

    IEnumerator lecDoGory()
    {
        koniecSkoku = true;

        // yPos grows every frame and is added cumulatively to the height, so the rise speeds up
        // and depends on frame rate. At 60 fps each step adds about 0.0083, so a jump limit of 0.3
        // takes about 36 frames and lifts the player roughly 5.5 units.
        while (yPos <= wartoscPodskoku)
        {
            yPos += Time.deltaTime / 2;
            transform.position = new Vector3(transform.position.x, transform.position.y + yPos, transform.position.z);
            yield return null;
        }

        koniecSkoku = false;
        yPos = 0;
    }

    bool koniecSkoku;

    public void podskok()
    {
        if (_rBody.isGrounded)
        {
            wartoscPodskoku = 0.3f;
            StartCoroutine("lecDoGory");
        }
    }

    public void jetpack()
    {
        wartoscPodskoku = 0.5f;

        // Turning the jetpack on gives an initial rise and hides the jump control, and turning it
        // off shows the control again. The flag flips afterwards.
        if (!jetpackBool)
        {
            StartCoroutine("lecDoGory");
            skok.SetActive(false);
        } else
        {
            skok.SetActive(true);
        }

        jetpackBool = !jetpackBool;
    }
}
