/*
 * Serialises a scene snapshot as four header fields, then the game state, camera and ball
 * sub-packages, then the players, and Deflate-compresses the result. LoadData inflates the data
 * and parses it in the same order.
 */
using UnityEngine;

using System.IO;
using System.IO.Compression;
using System.Collections.Generic;

public class ScenePackage:BasePackage 
{
	public byte ballOwner;
 	public byte pressPlayer;
 	public bool isDribbling;
 	public ShotType shotType;
	
	public GameStatePackage state;
	public CameraPackage camera;
	public BallPackage ball;
	public List<PlayerPackage> players;
	
	
	public ScenePackage()
	{
		state = new GameStatePackage();
		camera = new CameraPackage();
		ball = new BallPackage();
		players = new List<PlayerPackage>();
	}
	
	
	
	private void _LoadData(byte[] data) 
	{
     _data = data;
     _position = 0;
	  ballOwner = GetByte();
	  pressPlayer = GetByte();
	  isDribbling = GetBool();
	  shotType = (ShotType)GetByte();
	 // Sub-packages read from the shared position by ref, so each starts where the previous one
	 // stopped.
	 state.LoadData(data, ref _position);
	camera.LoadData(data, ref _position);
	ball.LoadData(data, ref _position);
	// No player count is stored, so every byte left after the ball is read as players until the
	// data runs out.
	while(data.Length > _position)
	{
		PlayerPackage player = new PlayerPackage();
		player.LoadData(data, ref _position);
		players.Add(player);
	}
}
private byte[] _GetData() 
{
     _data = new byte[0];
	  AddValue(ballOwner);
	  AddValue(pressPlayer);
	  AddValue(isDribbling);
	  AddValue((byte)shotType);
	 AddBytes(state.GetData());
	AddBytes(camera.GetData());
	AddBytes(ball.GetData());
	foreach(PlayerPackage player in players)
	{
		AddBytes(player.GetData());
	}
  
       return _data;
  
}


public void LoadData(byte[] data)
{
	MemoryStream raw = new MemoryStream();
	
	MemoryStream stream = new MemoryStream (data);
	
	using(DeflateStream zip = new DeflateStream(stream, CompressionMode.Decompress))
	{
		// The whole payload is inflated into memory first, because the field readers work on a
		// byte array.
		zip.CopyTo(raw);
	}
	_LoadData(raw.ToArray());
}

public byte[] GetData()
{
	byte[] chunk = _GetData();
	MemoryStream stream = new MemoryStream ();
	
	// The Deflate stream is disposed before the buffer is read so that its final compressed block
	// is flushed into it.
	using(DeflateStream zip = new DeflateStream(stream, CompressionMode.Compress))
	{
		zip.Write(chunk, 0, chunk.Length);
	}
	return stream.ToArray();
}

}
