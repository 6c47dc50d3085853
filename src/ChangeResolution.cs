/*
 * Each dropdown entry maps to the Screen.resolutions item at its own sibling index. Clicking
 * closes the list and applies that resolution, keeping the fullscreen state.
 */
using UnityEngine;

public class ChangeResolution : MonoBehaviour {
	
	// Use this for initialization
	public void Start () {
		GetComponent<UIButton>().onClick.Add(new EventDelegate(Changed));
	}
	
	public void OnSelect()
	{
		if(UICamera.currentScheme == UICamera.ControlScheme.Controller){
			// Scrolls the list so a controller-selected entry stays visible; with 10 entries the
			// target is clamped to 90..180.
			float h = Mathf.Clamp(-transform.localPosition.y, 90, transform.parent.childCount*30-120);
			SpringPanel.Begin(transform.parent.gameObject, new Vector3(-12,h,0),8);
		}
	}
	
	public void Changed () {
		//close the drop down
		Transform listTrans = transform.parent;
		listTrans.parent.gameObject.SetActive(false);
		Transform dropDown = Utility.RecurseFind("DropDownList", listTrans.parent.parent);
		dropDown.GetComponent<UIKeyNavigation>().SetSelected();
		
		//set the resolution, put it in this script for now	
		int pos = 0;
		// Finds this entry's index among its siblings.
		for(;pos < listTrans.childCount && listTrans.GetChild(pos) != transform; ++pos){}
		
		// Entries past the resolutions count only close the list.
		if(pos < Screen.resolutions.Length){
			Resolution res = Screen.resolutions[pos];
			Screen.SetResolution(res.width, res.height, Screen.fullScreen);
			Utility.RecurseFind("DropDownList_Label", dropDown).GetComponent<UILabel>().text = res.width + " x " + res.height;
		}	
	}
}
