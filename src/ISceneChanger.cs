/// <summary>
/// Scene start types, only center, and the contract for changing scenes.
/// </summary>
public enum SceneStartType
{
    center
}

public interface ISceneChanger
{
    void ChangeScene(string sceneName, SceneStartType startType, bool instant, bool fade);
}
