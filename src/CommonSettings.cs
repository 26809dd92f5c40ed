using UnityEngine;

/// <summary>
/// What all levels of a location share: the atlas, the music, the food and the kitchen (which
/// spawners, preparers and holders stand where).
/// </summary>
public class CommonSettings : MonoBehaviour
{
	[SerializeField] private TextureAtlas m_atlas;
	[SerializeField] private AudioClip m_mainTheme;
	[SerializeField] private BaseObject[] m_objects;
	[SerializeField] private Spawner[] m_spawners;
	[SerializeField] private Preparer[] m_preparers;
	[SerializeField] private Holder[] m_holders;

	private bool m_inited;

	public void Init()
	{
		// The atlas appends its entries on each Init, so it is read once.
		if (!m_inited)
		{
			m_atlas.Init();
			m_inited = true;
		}
		foreach (BaseObject obj in m_objects)
		{
			obj.Init(m_atlas, this);
		}
	}

	public AudioClip GetMainTheme()
	{
		return m_mainTheme;
	}

	public TextureAtlas GetAtlas()
	{
		return m_atlas;
	}

	public BaseObject GetObject(string id)
	{
		foreach (BaseObject obj in m_objects)
		{
			if (obj.GetId() == id)
				return obj;
		}
		return null;
	}

	/// <summary>
	/// Puts the kitchen in place for a new round.
	/// </summary>
	public void CreateKitchen()
	{
		foreach (Holder holder in m_holders)
			holder.Init(this);
		foreach (Preparer preparer in m_preparers)
			preparer.Init(this);
		foreach (Spawner spawner in m_spawners)
			spawner.Init(this);
	}
}
