using DG.Tweening;
using UnityEngine;

/// <summary>
/// A panel that slides between Admin's show and hide positions for its kind: a main panel or a
/// bar panel.
/// </summary>
public abstract class NorvitiaPanel : MonoBehaviour
{
	public enum PANEL_STATE
	{
		SHOWING,
		HIDING
	}

	public PANEL_STATE PanelState = PANEL_STATE.HIDING;

	protected virtual bool IsMainPanel
	{
		get { return true; }
	}

	private void Start()
	{
		transform.SetWithCurrentZ(GetStatePosition());
	}

	/// <summary>
	/// Shows the panel when it is hidden and hides it when it shows, after delay seconds (negative:
	/// none).
	/// </summary>
	public void Activate(float delay)
	{
		PanelState = (PanelState == PANEL_STATE.SHOWING) ? PANEL_STATE.HIDING : PANEL_STATE.SHOWING;
		NorvitiaPanel current = (PanelState == PANEL_STATE.SHOWING) ? this : null;
		if (IsMainPanel) {
			Globals.admin.currentMainPanel = current;
		}
		else {
			Globals.admin.currentBarPanel = current;
		}
		Vector3 position = GetStatePosition();
		transform.DOLocalMove(new Vector3(position.x, position.y, transform.localPosition.z), 0.3f, false).SetEase(Ease.OutSine).SetDelay(Mathf.Max(delay, 0f));
	}

	public void OnOrientationChanged()
	{
		transform.SetWithCurrentZ(GetStatePosition());
	}

	private Vector3 GetStatePosition()
	{
		if (IsMainPanel) {
			return (PanelState == PANEL_STATE.SHOWING) ? Admin.POSITION_MAIN_PANEL_SHOW : Admin.POSITION_MAIN_PANEL_HIDE;
		}
		return (PanelState == PANEL_STATE.SHOWING) ? Admin.POSITION_BAR_PANEL_SHOW : Admin.POSITION_BAR_PANEL_HIDE;
	}
}
