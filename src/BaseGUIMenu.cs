/*
 * Base behaviour for a menu panel driven by a BitControl on the same object. The panel starts
 * hidden. Show and Close change its visibility and call the matching hook only when the state
 * actually changes. UpdateData marks the data stale so it is refreshed on the next Show, or at
 * once when asked.
 */
using UnityEngine;
using Bitverse.Unity.Gui;


public class BaseGUIMenu : MonoBehaviour
{
	BitControl _control;
	bool _isUpdateData;
	
	[HideInInspector]
	public SubMenuController controller;	
	
	public bool isUpdateData { get { return _isUpdateData; } }
	public BitControl control { get { return _control; } }
	
	void Awake()
	{
		_control = GetComponent<BitControl>();
		_control.Visible = false;
		
		OnAwake();
	}
	
	void Start()
	{		
		OnStart();
	}
	
	public void Show()
	{
		if(!_control.Visible)
		{
			_control.Visible = true;
			
			// A refresh requested while the panel was hidden runs here, before OnShow, so
			// subclasses see fresh data when they display.
			if(_isUpdateData)
			{
				OnUpdateData();
				_isUpdateData = false;
			}
			
			OnShow();
		}
	}
	
	public void Close()
	{
		if(_control.Visible)
		{
			_control.Visible = false;
			OnClose();
		}
	}
	
	public void UpdateData(bool isNow = false)
	{
		_isUpdateData = true;
		
		if(isNow)
		{
			OnUpdateData();
			_isUpdateData = false;
		}
	}
	
	public BitControl GetControl(string controlName)
	{
		return Gui.GetControl(_control, controlName);
	}

	public BitButton GetButton(string buttonName, MouseClickEventHandler mouseClickEvent = null)
	{
		return Gui.GetButton(_control, buttonName, mouseClickEvent);
	}
	
	protected virtual void OnAwake() {}
	protected virtual void OnStart() {}
	protected virtual void OnShow() {}
	protected virtual void OnClose() {}
	protected virtual void OnUpdateData() {}
}
