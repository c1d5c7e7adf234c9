/*
 * When this client joins a room as master client, it spawns six "Physics Box" scene objects in two
 * stacks of three, at x -4.5 and 4.5 with heights 5.5, 4.5 and 3.5.
 */
using UnityEngine;

public class Demo2DJumpAndRun : MonoBehaviour
{
    void OnJoinedRoom()
    {
        // Only the master client spawns them, so each box is created once per room rather than
        // once per player.
        if (!PhotonNetwork.isMasterClient)
            return;

        // InstantiateSceneObject loads the prefab by name from a Resources folder, here with group
        // 0 and no instantiation data.
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 5.5f, 0.0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 4.5f, 0.0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 3.5f, 0.0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 5.5f, 0.0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 4.5f, 0.0f), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 3.5f, 0.0f), Quaternion.identity, 0, null);
    }
}
