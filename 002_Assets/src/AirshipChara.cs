/*
 * Each frame copies the local rotation of the object named Camera (Game) onto this character, and
 * does nothing if that camera was not found.
 */
using UnityEngine;

/// <summary>
/// カメラの向きをキャラクタと合わせる
/// </summary>
public class AirshipChara : MonoBehaviour
{
    private GameObject cameraGame;

    //============================
    //初期化
    //============================
    private void Start()
    {
        cameraGame = GameObject.Find("Camera (Game)");
    }
    private void Update()
    {
        if (!cameraGame)return;
        transform.localRotation = cameraGame.transform.localRotation;
    }
}
