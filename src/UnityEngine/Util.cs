/*
 * Static helpers placed in the UnityEngine namespace: conversion from normalized to screen
 * coordinates, a fixed 1920x1080 reference resolution, debug logging, translation extensions and
 * line splitting. ConvertToScreen, like ScreenRect, combines GetDefaultRes with the Screen size,
 * so layouts authored for 16:9 widen horizontally on narrower screens. Translate and CanTranslate
 * forward to the TextHelper instance held by Singleton.
 */
using UnityEngine;

namespace UnityEngine 
{
	public static class Util
	{
		public static Vector2 GetScreenVect()
		{
			return new Vector2( Screen.width, Screen.height );
		}

		public static Vector2 ConvertToScreenVector2( Vector2 vect )
		{
			// The rect sits at the origin so only width and height matter; the converted x and y
			// are discarded.
			Rect r = new Rect( 0, 0, vect.x, vect.y );
			Rect rs = ConvertToScreen( r );
			return new Vector2( rs.width, rs.height );
		}

		public static Rect ConvertToScreen(Rect rect)
	    {
	        Rect r;
	        r = new Rect();
	        
	        float stretch = ResolutionCoef() - 1;

	        // stretch is zero at the 1920x1080 aspect. Widths grow by ResolutionCoef and x spreads
	        // about the screen centre, which stays fixed. At 1440x1080, stretch is 1/3, so x 0 maps to
	        // -240 px and width 1 to 1920 px.
	        r.x = rect.x * Screen.width - stretch * ( 1 - rect.x * 2 ) * Screen.width / 2;
	        r.y = rect.y * Screen.height;
	        r.width = rect.width * Screen.width + stretch * rect.width * Screen.width;
	        r.height = rect.height * Screen.height;
	        
	        return r;
	    }

		public static Rect ConvertToScreen(Vector2 pos, Vector2 size )
		{
	        Rect r;
	        r = new Rect();
	        
	        float c = ResolutionCoef() - 1;
	        // Same mapping as the Rect overload, with position and size passed separately.
	        r.x = pos.x * Screen.width - c * ( 1 - pos.x * 2 ) * Screen.width / 2;
	        r.y = pos.y * Screen.height;
	        r.width = size.x * Screen.width + c * size.x * Screen.width;
	        r.height = size.y * Screen.height;
	        
	        return r;
			}
		
		public static float ResolutionCoef()
		{		//compatibility with multiple resolutions
			// Reference aspect divided by the current aspect: 1 at 16:9, 4/3 at 1440x1080
			// (1080*1920 / (1080*1440)), and below 1 on wider screens.
			return Screen.height * GetDefaultRes().x / ( GetDefaultRes().y * Screen.width );
		}
		
		public static Vector2 Vect2fromRect( Rect r )
		{
			return new Vector2( r.x, r.y );
		}
		
		public static Vector2 Vect2fromRectWH( Rect r )
		{
			return new Vector2( r.width, r.height );
		}
	
		public static Vector2 GetDefaultRes()
		{
			return new Vector2( 1920, 1080 );
		}
		
		public static void DebugLog( string title, object message )
		{
			Debug.Log ("\n"+title + " : " + message.ToString());
		}
		
		public static void DebugLog( string message )
		{
			Debug.Log ("\n" + message);
		}
		
		public static string Translate( this string str )
		{
			return global::Singleton<global::TextHelper>.Instance().Translate(str);
		}

		public static bool CanTranslate( this string str )
		{
			return global::Singleton<global::TextHelper>.Instance().HasWord( str );
		}

		/// <summary>
		/// Splits at the space nearest the middle, and resInd is the index just after that space.
		/// Only a strictly smaller distance replaces the choice. For "ab cd ef" (length 8, mid 4),
		/// the space at 5 (distance 1) beats the one at 2, giving "ab cd" and "ef".
		/// </summary>
		public static void SplitLines( string source, out string res1, out string res2 )
		{
			char[] data = source.ToCharArray();
			int mid = data.Length / 2;
			int resInd = 0;
			int min = data.Length;
			for( int i = 0; i < data.Length; i++ )
			{
				if( data[i] == ' ')
				{
					int dist = Mathf.Abs( mid - i );
					if( dist < min )
					{
						resInd = i+1;
						min = dist;
					}
				}
			}
			// With no space resInd stays 0. A space at index 0 or 1, or at the very end, is
			// refused too, so the whole string goes to res1 and res2 is empty.
			if( resInd >= data.Length || resInd < 3)
			{
				res1 = new string( data );
				res2 = string.Empty;
			}
			else
			{
				res1 = new string( data, 0, resInd-1 );
				res2 = new string( data, resInd, data.Length - resInd  );
			}
		}
		
		public static bool isIPad()
		{
			return false;
		}
		
		public static void OpenURL( string url )
		{
			Application.OpenURL( url );
		}
	}
}
