/*
 * Binds a single shared scene changer for injection and clears GameSaver.StopAllSaves.
 */
using UnityEngine;
using Zenject;

public class BindingsInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<ISceneChanger>().To<SceneChangerService>().AsSingle();
        GameSaver.StopAllSaves = false;
    }
}
