/*
 * Two-field package for a shot bar: a show flag and a percent byte, read back in the order they
 * are written.
 */
using UnityEngine;

using System.IO.Compression;

public class ShotBarPackage:BasePackage 
{
	public bool show;
	public byte percent;
	
	
	public 	ShotBarPackage()
	{
	}
	
	
	
	public void LoadData(byte[] data) 
	{
     _data = data;
     _position = 0;
	  show = GetBool();
	  percent = GetByte();
}
public byte[] GetData() 
{
     _data = new byte[0];
	  AddValue(show);
	  AddValue(percent);
  
       return _data;
  
}


}
