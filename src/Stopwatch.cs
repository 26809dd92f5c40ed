/*
 * Measures wall-clock intervals with Time.realtimeSinceStartup, in static state shared by every
 * caller. Start resets both the total origin and the lap mark. Stop and StopLog report time since
 * Start without resetting anything, while Break and the BreakLog overloads report time since the
 * previous lap mark and move it to now.
 */
using UnityEngine;
using Util = UnityEngine.Util;

public static class Stopwatch
{
	static float m_time;
	static float m_timeBreak;
	
	public static void Start()
	{
		m_time = Time.realtimeSinceStartup;
		m_timeBreak = m_time;
	}
	
	public static float Stop()
	{
		return Time.realtimeSinceStartup - m_time;
	}
	
	public static void StopLog()
	{
		Debug.Log( "// " + (Time.realtimeSinceStartup - m_time) );
	}
	
	public static float Break()
	{
		float d = Time.realtimeSinceStartup - m_timeBreak;
		m_timeBreak = Time.realtimeSinceStartup;
		return d;
	}
	
	public static void BreakLog()
	{
		float d = Time.realtimeSinceStartup - m_timeBreak;
		m_timeBreak = Time.realtimeSinceStartup;
		Debug.Log( "++ " + d + " sec" );
	}
	
	public static void BreakLog( int point )
	{
		float d = Time.realtimeSinceStartup - m_timeBreak;
		m_timeBreak = Time.realtimeSinceStartup;
		Debug.Log( "++["+point+"] " + d );
	}
	
}
