/*
 * Reads and sets single bits of char, short and int values used as small flag sets, with index 0
 * as the lowest bit. Each Set method rewrites its ref argument in place, and each Get method only
 * tests the bit.
 */
using UnityEngine;

public class BitStringUtility : MonoBehaviour 
{
	//--------------------------------------------------------------------------------------//
	public static void SetBitChar( ref char bitString, int index, bool isOn )
	{
		if( isOn )
		{
			// The shift is done in int, so a value of 5 with index 1 becomes 7, and bits at index
			// 16 or above fall outside char and are dropped by the cast.
			bitString = (char)(bitString | (1 << index));
		}
		else
		{
			bitString = (char)(bitString & ~(1 << index));
		}
	}
	//--------------------------------------------------------------------------------------//
	public static bool GetBitChar( char bitString, int index )
	{
		if( ( bitString & (1 << index) ) != 0 )
		{
			return true;
		}
		return false;
	}
	//--------------------------------------------------------------------------------------//
	public static void SetBitShort( ref short bitString, int index, bool isOn )
	{
		if( isOn )
		{
			// Setting index 15 makes the short negative, and GetBitShort still reports that bit as
			// set.
			bitString = (short)(bitString | (1 << index));
		}
		else
		{
			bitString = (short)(bitString & ~(1 << index));
		}
	}
	//--------------------------------------------------------------------------------------//
	public static bool GetBitShort( short bitString, int index )
	{
		if( ( bitString & (1 << index) ) != 0 )
		{
			return true;
		}
		return false;
	}
	//--------------------------------------------------------------------------------------//
	public static void SetBitInt( ref int bitString, int index, bool isOn )
	{
		if( isOn )
		{
			bitString = bitString | (1 << index);
		}
		else
		{
			bitString = bitString & ~(1 << index);
		}
	}
	//--------------------------------------------------------------------------------------//
	public static bool GetBitInt( ref int bitString, int index )
	{
		// bitString is passed by ref here but is only read.
		if( ( bitString & (1 << index) ) != 0 )
		{
			return true;
		}
		return false;
	}
}
//------------------------------------------------------------------------------------------//
