/*
 * Packs one frame of player input into bytes and back: a key byte, a direction vector and four
 * button flags. LoadData reads them in exactly the order GetData writes them.
 */
using UnityEngine;

using System.IO.Compression;

public class InputPackage:BasePackage 
{
	public JKey activeKey;
	public Vector2 direction;
	public bool isSprintKeyPress;
	public bool isPressKeyPress;
	public bool isSelectKeyPress;
	public bool isDashKeyPress;
	
	
	public 	InputPackage()
	{
	}
	
	
	
	public void LoadData(byte[] data) 
	{
     _data = data;
     _position = 0;
	  activeKey = (JKey)GetByte();
	  direction = GetVector2();
	  isSprintKeyPress = GetBool();
	  isPressKeyPress = GetBool();
	  isSelectKeyPress = GetBool();
	  isDashKeyPress = GetBool();
}
public byte[] GetData() 
{
     // Resets the shared buffer so the fields below are written from the start.
     _data = new byte[0];
	  AddValue((byte)activeKey);
	  AddValue(direction);
	  AddValue(isSprintKeyPress);
	  AddValue(isPressKeyPress);
	  AddValue(isSelectKeyPress);
	  AddValue(isDashKeyPress);
  
       return _data;
  
}


}
