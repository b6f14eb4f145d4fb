/*
 * Packs game state, camera, ball and player values into byte arrays and reads them back. Each
 * GetData starts a fresh buffer and appends fields with AddValue in a fixed order. Each LoadData
 * reads the same fields, in the same order, from a given array starting at offset and writes the
 * advanced position back. That lets several packages be read back-to-back from one buffer.
 * BitConverter uses the machine's byte order, so writer and reader must share it.
 */
using UnityEngine;
using System;

public class BasePackage
{
    protected int _size;
    /// <summary>
    /// Read cursor used only by the Get methods; writes always append at the end of _data.
    /// </summary>
    protected int _position;
    protected byte[] _data;
    
    public int size
    {
        get { return _size; }
    }

    /// <summary>
    /// Returns the position before advancing. From position 5 with value 4, it returns 5 and leaves
    /// _position at 9.
    /// </summary>
    private int AdvancePosition (int value)
    {
        _position += value;
        return _position - value;
    }

    /// <summary>
    /// Vectors are split into floats in x, y, z order. byte and bool take 1 byte, short and ushort
    /// 2, and int, uint and float 4, so a Vector2 adds 8 bytes. Any other type appends nothing.
    /// </summary>
    protected void AddValue(object obj)
    {   
        int start = _data.Length;
        byte[] bytes = new byte[1];

        Type type = obj.GetType();

        if (type == typeof(Vector2)) 
        {
            Vector2 v2 = (Vector2)obj;
            AddValue(v2.x);
            AddValue(v2.y);
            return;
        }
        else if(type == typeof(Vector3)) 
        {
            Vector3 v3 = (Vector3)obj;
            AddValue(v3.x);
            AddValue(v3.y);
            AddValue(v3.z);
            return;
        }
        else if (type == typeof(byte))
        {
            bytes[0] = (byte)obj;
        }
        else if (type == typeof(bool))
        {
            bytes = BitConverter.GetBytes((bool)obj);
        }
        else if (type == typeof(float))
        {
            bytes = BitConverter.GetBytes((float)obj);
        }
        else if (type == typeof(ushort))
        {
            bytes = BitConverter.GetBytes((ushort)obj);
        }
        else if (type == typeof(short))
        {
            bytes = BitConverter.GetBytes((short)obj);
        }
        else if (type == typeof(uint))
        {
            bytes = BitConverter.GetBytes((uint)obj);
        }
        else if (type == typeof(int))
        {
            bytes = BitConverter.GetBytes((int)obj);
        }        
        else return;
        
        // The buffer is reallocated on every call and grows by exactly this value's length.
        Array.Resize(ref _data, start + bytes.Length);
        Array.Copy(bytes, 0, _data, start, bytes.Length);
    }

    protected void AddBytes(byte[] bytes)
    {
        int start = _data.Length;
        Array.Resize(ref _data, start + bytes.Length);
        Array.Copy(bytes, 0, _data, start, bytes.Length);
    }
    
    protected byte GetByte()
    {   
        return _data[AdvancePosition(sizeof(byte))];
    }
    
    protected bool GetBool()
    {
        return BitConverter.ToBoolean(_data, AdvancePosition(sizeof(bool)));
    }
    
    protected ushort GetUshort()
    {   
        return BitConverter.ToUInt16(_data, AdvancePosition(sizeof(ushort)));
    }
    
    protected short GetShort()
    {   
        return BitConverter.ToInt16(_data, AdvancePosition(sizeof(short)));
    }

    protected int GetInt()
    {
        return BitConverter.ToInt32(_data, AdvancePosition(sizeof(int)));
    }
    
    protected uint GetUint()
    {
        return BitConverter.ToUInt32(_data, AdvancePosition(sizeof(uint)));
    }
    
    protected float GetFloat()
    {
        return BitConverter.ToSingle(_data, AdvancePosition(sizeof(float)));
    }
    
    /// <summary>
    /// Reads x then y, matching the order AddValue writes them.
    /// </summary>
    protected Vector2 GetVector2()
    {   
        float x = GetFloat();
        float y = GetFloat();
        return new Vector2(x, y);
    }
    
    protected Vector3 GetVector3()
    {
        float x = GetFloat();
        float y = GetFloat();
        float z = GetFloat();
        return new Vector3(x, y, z);
    }
}

public class GameStatePackage : BasePackage
{
    public byte min;
    public byte sec;
    public byte score1;
    public byte score2;
    public bool isReplay;
    public GameState state;
    public byte actionOwner;
    public byte affected;
    public byte userTeam;
    public Vector2 usePoint;
        
    public GameStatePackage ()
    {
    }
    
    /// <summary>
    /// Consumes 17 bytes: four score and time bytes, 1 bool, 1 state byte, 3 more bytes and an
    /// 8-byte Vector2. An offset of 0 comes back as 17.
    /// </summary>
    public void LoadData(byte[] data, ref int offset)
    {
        _data = data;
        _position = offset;

        min = GetByte();
        sec = GetByte();
        score1 = GetByte();
        score2 =GetByte();
        isReplay = GetBool();
        // State travels as one byte, so only GameState values 0–255 round-trip.
        state = (GameState)GetByte();
        actionOwner = GetByte();
        affected = GetByte();        
        userTeam = GetByte();
        usePoint = GetVector2();

        offset = _position;
    }

    /// <summary>
    /// The field order here must mirror LoadData exactly, or every later field is read from the
    /// wrong bytes.
    /// </summary>
    public byte[] GetData()
    {
        _data = new byte[0];
        
        AddValue(min);
        AddValue(sec);
        AddValue(score1);
        AddValue(score2);
        AddValue(isReplay);
        AddValue((byte)state);
        AddValue(actionOwner);
        AddValue(affected);
        AddValue(userTeam);
        AddValue(usePoint);
        
        return _data;
    }
}

public class CameraPackage : BasePackage
{
    public float fieldOfView;
    public Vector2 position;

    public CameraPackage ()
    {
    }

    /// <summary>
    /// Reads 12 bytes: a 4-byte float followed by an 8-byte Vector2.
    /// </summary>
    public void LoadData(byte[] data, ref int offset)
    {
        _data = data;
        _position = offset;

        fieldOfView = GetFloat();
        position = GetVector2();
        
        offset = _position;
    }
    
    public byte[] GetData()
    {
        _data = new byte[0];
        
        AddValue(fieldOfView);
        AddValue(position);
        
        return _data;
    }
}

public class BallPackage : BasePackage
{
    public float speed;
    public bool glowEffect;
    public Vector3 position;

    public BallPackage ()
    {
    }
    
    /// <summary>
    /// Reads 17 bytes: speed (4), glowEffect (1) and a 12-byte Vector3.
    /// </summary>
    public void LoadData(byte[] data, ref int offset)
    {
        _data = data;
        _position = offset;

        speed = GetFloat();
        glowEffect = GetBool();
        position = GetVector3();

        offset = _position;
    }

    public byte[] GetData()
    {
        _data = new byte[0];
        
        AddValue(speed);
        AddValue(glowEffect);
        AddValue(position);
        
        return _data;
    }
}

public class PlayerPackage : BasePackage
{
    public byte id;
    public Anim anim;
    public bool animated;
    public float animSpeed;
    public float bodyRotation;
    public float headRotation;
    public Vector2 position;
    
    public PlayerPackage ()
    {
    }
        
    /// <summary>
    /// Reads 23 bytes: id, anim and animated at 1 byte each, three 4-byte floats and an 8-byte
    /// Vector2.
    /// </summary>
    public void LoadData(byte[] data, ref int offset)
    {
        _data = data;
        _position = offset;
       
        id = GetByte();
        anim = (Anim)GetByte();
        animated = GetBool(); 
        animSpeed = GetFloat();
        bodyRotation = GetFloat();
        headRotation = GetFloat();
        position = GetVector2();

        offset = _position;
    }

    /// <summary>
    /// Anim is written as a single byte, matching the cast back in LoadData.
    /// </summary>
    public byte[] GetData()
    {
        _data = new byte[0];
        
        AddValue(id);
        AddValue((byte)anim);
        AddValue(animated);
        AddValue(animSpeed);
        AddValue(bodyRotation);
        AddValue(headRotation);
        AddValue(position);
        
        return _data;
    }
}
