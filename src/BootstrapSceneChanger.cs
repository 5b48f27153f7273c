/*
 * Receives the scene changer through injection, then on Start asks it to switch to the configured
 * scene.
 */
using UnityEngine;
using Zenject;

public class BootstrapSceneChanger : MonoBehaviour
{
    ISceneChanger sceneChanger;

    [SerializeField] private string nextSceneName = "Menu";

    [Inject]
    void Init(ISceneChanger sceneChanger)
    {
        this.sceneChanger = sceneChanger;
    }
    
    private void Start()
    {
        sceneChanger.ChangeScene(nextSceneName, SceneStartType.center, false, true);
    }
    
}
