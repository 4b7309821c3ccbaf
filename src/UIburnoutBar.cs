/*
 * Switches the burnout bar between a left-side and a right-side layout by setting fixed local x
 * positions on it and its parts through Util.SetLocalPositionX. setLeft lines all percent marks up
 * at one x, while setRight spreads them out. centrePanel is moved by neither.
 */
using UnityEngine;

public class UIburnoutBar : MonoBehaviour {

	public Transform indicator, bar, percent, tiretemp;
	public Transform percent0, percent50, percent100, percent125, centrePanel;
	
	public void setLeft () {
		Util.SetLocalPositionX(transform, -988);
		Util.SetLocalPositionX(indicator, -383);
		Util.SetLocalPositionX(bar, 0);
		Util.SetLocalPositionX(percent, -12);
		Util.SetLocalPositionX(tiretemp, -12);
		Util.SetLocalPositionX(percent0, -43);
		Util.SetLocalPositionX(percent50, -43);
		Util.SetLocalPositionX(percent100, -43);
		Util.SetLocalPositionX(percent125, -43);
		
		
	}
	
	public void setRight () {
		Util.SetLocalPositionX(transform, 902);
		Util.SetLocalPositionX(indicator, 49);
		Util.SetLocalPositionX(bar, 93);
		Util.SetLocalPositionX(percent, 80);
		Util.SetLocalPositionX(tiretemp, 80);
		Util.SetLocalPositionX(percent0, 172);
		Util.SetLocalPositionX(percent50, 200);
		Util.SetLocalPositionX(percent100, 225);
		Util.SetLocalPositionX(percent125, 221);
	}
}
