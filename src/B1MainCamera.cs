using UnityEngine;

public class B1MainCamera : MonoBehaviour
{
    private void Awake()
    {
        Application.targetFrameRate = 60;

        //iOS IAP 문제로 무조건 세로화면으로 고정 처리.
        Screen.orientation = ScreenOrientation.Portrait;
        Screen.fullScreen = true;
    }
}
