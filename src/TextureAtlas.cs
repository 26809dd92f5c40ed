/*
 * Parses an XML sprite-sheet description into normalized texture rectangles for one atlas image.
 * Init needs m_xml and m_atlas set first (the two-argument constructor calls it); it reads each
 * "sprite" child of the root "TextureAtlas" element and appends an Entry. GetEntry then scans the
 * entries in order and returns the first with a matching name, or null. Unload clears the entries
 * and, when an atlas image is set, unloads both assets through Resources.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Xml;

[Serializable]
public class TextureAtlas
{
	
	public class Entry
	{
		public Rect m_textCoords;
		public string m_resName;
		public float m_sizeCoef;	//w/h
		public Vector2 m_originalSize;
		public Texture2D m_texture;
		public Entry( Rect textCoords, string name, Texture2D texture, float sizeCoef )
		{
			m_textCoords = textCoords;
			m_resName = name;
			m_sizeCoef = sizeCoef;
			m_texture = texture;
		}
	}
	
	//============TextureAtlas
	[SerializeField]
	TextAsset m_xml;				//xml
	[SerializeField]
	Texture2D m_atlas;				//image
	[SerializeField]
	bool m_scaled_05;				//shrink 2 times. Icons and some large ength atlases. !! for Generic only

	List<Entry> m_enties = new List<Entry>( 50 );

	//--------functions
	public TextureAtlas( TextAsset xml, Texture2D image )
	{
		m_xml = xml;
		m_atlas = image;
		m_scaled_05 = false;
		m_enties = new List<Entry>(50);
		Init();
	}

	public TextureAtlas()
	{
		m_scaled_05 = false;
		m_enties = new List<Entry>();
	}

	public void Unload()
	{
		m_enties.Clear();

		if( m_atlas != null )
		{
			Resources.UnloadAsset( m_atlas );
			Resources.UnloadAsset( m_xml );
		}
	}

	public void Init()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( m_xml.text );

		XmlNode atlas = doc[ "TextureAtlas" ];
		
		float width = m_atlas.width;
		float height = m_atlas.height;

		foreach( XmlNode node in atlas )
		{
			if( node.Name == "sprite" )
			{
				string name = node.Attributes[ "n" ].Value;
				
				float x = float.Parse( node.Attributes[ "x" ].Value);
				float y = float.Parse( node.Attributes[ "y" ].Value);
				float textW = float.Parse( node.Attributes[ "w" ].Value);
				float textH = float.Parse( node.Attributes[ "h" ].Value);
				
				// XML y is measured from the top in pixels while texture rects start at the
				// bottom, so y is flipped and the rect's bottom is yT - hT. On a 1024-high atlas,
				// a sprite at y 0 with h 256 gets y 0.75 and height 0.25.
				float xT = x / width;
				float yT = 1 - y / height;
				
				float wT = textW / width;
				float hT = textH / height;
				
				Rect rect = new Rect( xT, yT - hT, wT, hT );
				
				// Multiplying the normalized ratio by the atlas aspect gives the sprite's pixel
				// width-to-height ratio textW / textH, so a 128x64 sprite gives 2.
				float coef = wT / hT * (width / height);

				Entry entry = new Entry( rect, name, m_atlas, coef );
				// When m_scaled_05 is set, the image holds sprites at half size, so the recorded
				// original size is doubled; the texture coordinates stay normalized either way.
				float scale = m_scaled_05 ? 2 : 1;
				entry.m_originalSize = new Vector2( textW * scale, textH * scale);
				m_enties.Add( entry );
			}
		}
	}
	
	public Texture2D GetAtlas()
	{
		return m_atlas;
	}
	
	public Entry GetEntry( string name )
	{
		for( int i = 0; i < m_enties.Count; i++ )
		{
			if( name == m_enties[i].m_resName )
			{
				return m_enties[i];				
			}
		}
		
		return null;
		
	}

}
