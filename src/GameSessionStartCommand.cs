/*
 * Runs the base session-start command only when GameData.ShouldShowSessionStart is true.
 */
using TabTale;
using TabTale.Zenmenia;


public class GameSessionStartCommand : ShowSessionStartCommand
{
	public override void Execute()
	{
		bool showSessionStart = GameData.Instance.ShouldShowSessionStart;
		if (showSessionStart)
		{
			base.Execute();
		}
	}
}
