/*
 * Shows indexed text tips in a panel. Start stores the instance in the static Self and hides both
 * the panel and the marker. ShowTips shows the panel with the strTips entry at index and records
 * that index in CurrIndex. ShowSelect places and rotates a marker next to a target. The next
 * handler hides the panel and resets CurrIndex to -1.
 */
using UnityEngine;

public class UIFrmTeach : MonoBehaviour
{
	public UILabel lbShowMessage;
	public UIImageButton btnNext;
	public string[] strTips;
	public Transform
		flgCurrSelect;

	private static UIFrmTeach self;
	/// <summary>
	/// -1 means no tip is shown.
	/// </summary>
	public int CurrIndex = -1;


	public static UIFrmTeach Self{
		get{
			return self;}
	}
	void Start ()
	{
		self = this;
		flgCurrSelect.gameObject.SetActive (false);
		gameObject.SetActive (false);
	}
	public void ShowTips(int index,bool haveNext)
	{
		CurrIndex = index;
		gameObject.SetActive (true);
		lbShowMessage.text = strTips [index];
		// Clears any marker left from the previous tip.
		flgCurrSelect.gameObject.SetActive (false);
		btnNext.gameObject.SetActive (haveNext);
	}
	public void Hide()
	{
		gameObject.SetActive (false);
	}
	public void ShowSelect(Transform trans,Vector3 offset,int stype)
	{
		flgCurrSelect.gameObject.SetActive (true);
		// stype sets the marker's z rotation: 0 gives 180, 1 gives 0, 2 gives -90 and 3 gives 90.
		// Other values keep the last rotation.
		if (stype == 0) {
			flgCurrSelect.rotation = Quaternion.Euler(0,0,180);

		}
		else if (stype == 1) {
			flgCurrSelect.rotation = Quaternion.Euler(0,0,0);
			
		}
		else if (stype == 2) {
			flgCurrSelect.rotation = Quaternion.Euler(0,0,-90);
			
		}
		else if (stype == 3) {
			
			flgCurrSelect.rotation = Quaternion.Euler(0,0,90);
		}
		// The offset is in world space and is added to the target's world position.
		flgCurrSelect.position = trans.position + offset;
	}
	void sm_next_click()
	{
		gameObject.SetActive (false);
		CurrIndex = -1;
	}
}
