public abstract class HubSubsystem
{
    public abstract void Init();
}

public interface ISaveLoad
{
    void Save();
    void Load();
    void ForceSave(string forcedData);
}
