/// <summary>
/// Stages StageMgr.ChangeStage can load.
/// </summary>
public enum EStage
{
	Title,
	Game,
}
