using UnityEngine;

/// <summary>
/// The start script: put in the first scene, it creates App and updates it every frame.
/// </summary>
public class AppMain : MonoBehaviour
{
    void Start()
    {
        App.Init(this);
    }

    void Update()
    {
        App.Update();
    }
}
