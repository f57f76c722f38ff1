/// <summary>
/// A bar panel whose buttons show a hint, undo the last move, or slide the play screen in at once,
/// but only while it is hidden.
/// </summary>
public class GameMenuBehaviour : NorvitiaPanel
{
	protected override bool IsMainPanel
	{
		get { return false; }
	}

	public void ButtonHint()
	{
		Globals.admin.board.hintSystem.ShowHint();
	}

	public void ButtonUndo()
	{
		Globals.admin.board.Undo();
	}

	public void ButtonPlay()
	{
		if (Globals.admin.playScreenBehaviour.PanelState == PANEL_STATE.HIDING) {
			Globals.admin.playScreenBehaviour.Activate(-1f);
		}
	}
}
