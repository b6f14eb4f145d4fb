/*
 * Icon widget with an upper and a lower picture, both wired to the same mouse handlers. Those
 * handlers forward click, enter and exit to optional IconHandlerEvent callbacks, passing this
 * handler so listeners can read its info and content. ShowUpIcon and ShowBotIcon map a name to one
 * of six inspector textures and hide the picture when no texture results.
 */
using System;
using UnityEngine;
using Bitverse.Unity.Gui;

public class EventIconHandler : MonoBehaviour {
	public Texture ball;
	public Texture offside;
	public Texture GIcon;
	public Texture KIcon;
	public Texture DIcon;
	public Texture PIcon;
	
	
	//Dynamic Create Parameter	
	[HideInInspector]
	public EventInfo info;
	[HideInInspector]
	public string content;
	[HideInInspector]
	public BitGroup control; 
	[HideInInspector]
	public IconHandlerEvent OnMouseClick;
	[HideInInspector]
	public IconHandlerEvent OnMouseEnter;
	[HideInInspector]
	public IconHandlerEvent OnMouseExit;
	
	BitPicture upIcon;
	BitPicture botIcon; 
	
	void Awake()
	{ 
		//Init Control
		control = this.GetComponent<BitGroup>();
		                                           
		//Init child
		upIcon = control.GetControlInChildren<BitPicture>("upIcon");
		botIcon = control.GetControlInChildren<BitPicture>("botIcon");
		
		//Init Event
		
		control.ID = System.Guid.NewGuid();
		upIcon.ID = System.Guid.NewGuid();
		botIcon.ID = System.Guid.NewGuid();
		
		upIcon.MouseClick += new MouseClickEventHandler(MouseClick);
		upIcon.MouseEnter += new MouseEnterEventHandler(MouseEnter);
		upIcon.MouseExit += new MouseExitEventHandler(MouseExit);
		
		botIcon.MouseClick += new MouseClickEventHandler(MouseClick);
		botIcon.MouseEnter += new MouseEnterEventHandler(MouseEnter);
		botIcon.MouseExit += new MouseExitEventHandler(MouseExit);
	} 
				
	
	//Local Event
	private void MouseClick(object sender, MouseEventArgs e)
	{
		// Callbacks are optional; with none assigned, the mouse event is dropped.
		if(OnMouseClick != null)
		{
			OnMouseClick(this);
		}
	}
	
	private void MouseEnter(object sender, Vector2 mousePos)
	{
		if(OnMouseEnter != null)
		{
			OnMouseEnter(this);
		}
	}
	
	private void MouseExit(object sender, Vector2 mousePos)
	{
		if(OnMouseExit != null)
		{
			OnMouseExit(this);
		}
	}
	//Local Method	
	private Texture GetImage(string ImageName)
	{
		Texture img = null;
		// An unknown name matches no case and leaves img null.
		switch(ImageName)
		{
			case "ball":
				img = ball;break;
			case "offside":
				img = offside;break;
			case "GIcon":
				img = GIcon;break;
			case "KIcon":
				img = KIcon;break;
			case "DIcon":
				img = DIcon;break;
			case "PIcon":
				img = PIcon;break;
			
		}
		return img;
	}
	
	public void ShowUpIcon(string iconName)						  
	{
		upIcon.Image = GetImage(iconName);
		// Visibility follows the lookup, so an unknown name hides the icon, and so does a known
		// name whose texture is unassigned.
		upIcon.Visible = upIcon.Image != null;
	}
	
	public void ShowBotIcon(string iconName)
	{
		botIcon.Image = GetImage(iconName);
		botIcon.Visible = botIcon.Image != null;
	}
}
