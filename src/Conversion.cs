/*
 * Converts integers to and from big-endian byte arrays, packs a MasterObject into a fixed 46-byte
 * record and reads it back, and reads identifiers from fixed positions of a received packet.
 * MaterObjectToBytes builds the record, and BytesToMasterObject reads it at an offset the caller
 * gives. Both walk the same field order: seventeen shorts, six single bytes, then three shorts.
 * Short fields pass through shortToBytes and GetShortBytes, so both ends agree on byte order.
 */
using UnityEngine;
using System.IO;
using System;

public static class Conversion {

	/// <summary>
	/// Fills the array from the end while shifting right, so the most significant byte comes first:
	/// 0x0102030405060708 gives 01 02 03 04 05 06 07 08.
	/// </summary>
	public static byte[] longToBytes(long l) {
		byte[] result = new byte[8];
		for (int i = 7; i >= 0; i--) {
			result[i] = (byte)(l & 0xFF);
			l >>= 8;
		}
		return result;
	}
	
	/// <summary>
	/// Reads the first eight bytes as big-endian, and masking with 0xFF stops each byte from
	/// sign-extending before it is ORed in. Extra bytes are ignored, and fewer than eight throw.
	/// </summary>
	public static long bytesToLong(byte[] b) {
		long result = 0;
		for (int i = 0; i < 8; i++) {
			result <<= 8;
			result |= (b[i] & 0xFF);
		}
		return result;
	}


	public static byte[] intToBytes(int l) {
		byte[] result = new byte[4];
		for (int i = 3; i >= 0; i--) {
			result[i] = (byte)(l & 0xFF);
			l >>= 8;
		}
		return result;
	}
	
	public static int bytesToInt(byte[] b) {
		int result = 0;
		for (int i = 0; i < 4; i++) {
			result <<= 8;
			result |= (b[i] & 0xFF);
		}
		return result;
	}


	/// <summary>
	/// For example, 0x1234 gives {0x12, 0x34} and -2 gives {0xFF, 0xFE}.
	/// </summary>
	public static byte[] shortToBytes(short l) {
		byte[] result = new byte[2];
		for (int i = 1; i >= 0; i--) {
			result[i] = (byte)(l & 0xFF);
			l >>= 8;
		}
		return result;
	}
	
	/// <summary>
	/// Reverses shortToBytes: {0xFF, 0xFE} rebuilds -2 because the second shift moves the high byte
	/// into the sign bit.
	/// </summary>
	public static short bytesToShort(byte[] b) {
		short result = 0;
		for (int i = 0; i < 2; i++) {
			result <<= 8;
			result |= (short)(b[i] & 0xFF);
		}
		return result;
	}

	/// <summary>
	/// Reads the layout that MaterObjectToBytes writes, starting at offset. Bytes 0-33 hold
	/// seventeen shorts, bytes 34-39 hold the type bytes and flags (a flag is true only when its
	/// byte is exactly 1), and bytes 40-45 hold the last three shorts. An array shorter than offset
	/// + 46 makes an index throw, which the catch below handles.
	/// </summary>
	public static  MasterObject BytesToMasterObject(byte[] arrBytes, int offset) {
		try{
			return new MasterObject() {
			
				PositionX            = GetShortBytes(arrBytes, offset),
				PositionY            = GetShortBytes(arrBytes, 2 + offset),
				PositionZ            = GetShortBytes(arrBytes, 4 + offset),
				RotationX            = GetShortBytes(arrBytes, 6 + offset),
				RotationY            = GetShortBytes(arrBytes, 8 + offset),
				RotationZ            = GetShortBytes(arrBytes, 10 + offset),
				VelocityX            = GetShortBytes(arrBytes, 12 + offset),
				VelocityY            = GetShortBytes(arrBytes, 14 + offset),
				VelocityZ            = GetShortBytes(arrBytes, 16 + offset),
				AngularVelocityX    = GetShortBytes(arrBytes, 18 + offset),
				AngularVelocityY    = GetShortBytes(arrBytes, 20 + offset),
				AngularVelocityZ    = GetShortBytes(arrBytes, 22 + offset),
				TargetPositionX        = GetShortBytes(arrBytes, 24 + offset),
				TargetPositionY        = GetShortBytes(arrBytes, 26 + offset),
				TargetPositionZ        = GetShortBytes(arrBytes, 28 + offset),
				InputAxisX            = GetShortBytes(arrBytes, 30 + offset),
				InputAxisY            = GetShortBytes(arrBytes, 32 + offset),
				Type                = (arrBytes[34 + offset]),
				IsShoot                = (arrBytes[35 + offset] == 1),
				IsDie 			   = (arrBytes[36 + offset] == 1),
				IsGhost 		   = (arrBytes[37 + offset] == 1),
				PowerUpType            = (arrBytes[38 + offset]),
				IsPowerUp 	       = (arrBytes[39 + offset] == 1),
				MaxHealt			= GetShortBytes(arrBytes, 40 + offset),
				Damage				= GetShortBytes(arrBytes, 42 + offset),
				Health 				= GetShortBytes(arrBytes, 44 + offset)

			};

		}catch(Exception e){
			// A read failure is reported to the socket singleton and logged. It is replaced by an
			// otherwise empty object whose MaxHealt and Health are 100, so the caller always gets
			// an object back.
			SocketConnect_Scr.Instance.AddFail (1);
			SocketConnect_Scr.Instance.SearchProblem ();

			Debug.Log (e.Message);

			return new MasterObject ()
			{
				MaxHealt = 100,
				Health = 100,
			};

		}

    }


	/// <summary>
	/// Copies four bytes starting at offset and decodes them as big-endian.
	/// </summary>
	public static int GetIntBytes(byte[] arrBytes, int offset)
	{
		byte[] bytes = new byte[4];
		for (int i = 0; i < bytes.Length; i++)
		{
			bytes[i] = arrBytes[i + offset];
		}
		return Conversion.bytesToInt(bytes);
	}

	public static short GetShortBytes(byte[] arrBytes, int offset)
	{
		byte[] bytes = new byte[2];
		for (int i = 0; i < bytes.Length; i++)
		{
			bytes[i] = arrBytes[i + offset];
		}
		return Conversion.bytesToShort(bytes);
	}


	/// <summary>
	/// Writes the fields in the order BytesToMasterObject reads them. The total is 17×2 + 6 + 3×2 =
	/// 46 bytes, equal to the stream's initial capacity, so the buffer never grows and GetBuffer
	/// returns exactly 46 bytes.
	/// </summary>
	public static byte[] MaterObjectToBytes(MasterObject masterObject)
    {
		MemoryStream _masterObject = new MemoryStream (46);
		
		byte[] b = Conversion.shortToBytes(masterObject.PositionX);
        _masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.PositionY);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.PositionZ);
		_masterObject.Write(b, 0, b.Length);  

		b = Conversion.shortToBytes(masterObject.RotationX);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.RotationY);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.RotationZ);
		_masterObject.Write(b, 0, b.Length);  

		b = Conversion.shortToBytes(masterObject.VelocityX);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.VelocityY);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.VelocityZ);
		_masterObject.Write(b, 0, b.Length);  

		b = Conversion.shortToBytes(masterObject.AngularVelocityX);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.AngularVelocityY);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.AngularVelocityZ);
		_masterObject.Write(b, 0, b.Length);  

		b = Conversion.shortToBytes(masterObject.TargetPositionX);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.TargetPositionY);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.TargetPositionZ);
		_masterObject.Write(b, 0, b.Length);  

		b = Conversion.shortToBytes(masterObject.InputAxisX);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.InputAxisY);
		_masterObject.Write(b, 0, b.Length);  


		// Booleans are stored as 1 or 0, so the reader's == 1 test gets them back.
		_masterObject.WriteByte(masterObject.Type);
		_masterObject.WriteByte(masterObject.IsShoot ? (byte)1 : (byte)0);
		_masterObject.WriteByte(masterObject.IsDie ? (byte)1 : (byte)0);
		_masterObject.WriteByte(masterObject.IsGhost ? (byte)1 : (byte)0);
		_masterObject.WriteByte(masterObject.PowerUpType);
		_masterObject.WriteByte(masterObject.IsPowerUp ? (byte)1 : (byte)0);

		b = Conversion.shortToBytes(masterObject.MaxHealt);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.Damage);
		_masterObject.Write(b, 0, b.Length);  
		b = Conversion.shortToBytes(masterObject.Health);
		_masterObject.Write(b, 0, b.Length);

		
		_masterObject.Close();
		
		return _masterObject.GetBuffer();

	}

	/// <summary>
	/// Copies bytes 1 to 8 of the packet and skips byte 0.
	/// </summary>
	public static byte[] GetAccountID(byte[] data)
	{
		byte[] bytes = new byte[8];
		for (int i = 0; i < bytes.Length; i++)
		{
			bytes[i] = data[i + 1];
		}
		return bytes;
	}

	/// <summary>
	/// Reads the same bytes 1 to 8 as GetAccountID.
	/// </summary>
	public static byte[] GetRoomID(byte[] data)
	{
		byte[] bytes = new byte[8];
		for (int i = 0; i < bytes.Length; i++)
		{
			bytes[i] = data[i + 1];
		}
		return bytes;
	}

	public static byte GetPlayerID(byte[] data)
	{
		return data[9];
	}

	public static byte GetTrassaNum(byte[] data)
	{
		return data[10];
	}
}
