/*
 * Keeps the list of kitchen items in play and ticks each one every frame. RegisterItem and
 * DeregisterItem only queue changes, which Tick applies before looping, so a registration made
 * from inside an item's Tick does not alter the list being iterated. Items that are active are
 * also passed straight to ElementsManager. The lookup methods search the live list by id for
 * holders and preparers. Clean empties every list between levels, while CleanFood de-initializes
 * food-related items when a game ends.
 */
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class KitchenManager : Singleton<KitchenManager>
{
	/// <summary>
	/// Lists are created only if missing, so a repeated Init keeps their contents.
	/// </summary>
	protected override void Init()
	{
	    if (m_foodItems == null)
		    m_foodItems = new List<KitchenItem>();

        if (m_foodItemsToAdd == null)
            m_foodItemsToAdd = new List<KitchenItem>(2);

	    if (m_foodItemsToDel == null)
            m_foodItemsToDel = new List<KitchenItem>(2);
	}

	protected override void DeInit()
	{
		Clean();
	}

	public void Clean()
	{
		// While this is set, DeregisterItem queues no removals, since the lists are emptied here
		// anyway.
		m_cleaning = true;

	    foreach( var item in m_foodItems )
		{
			item.DeInit();
		}
		m_foodItems.Clear();

        // Pending additions were never ticked but are de-initialized too; pending removals are
        // just dropped.
        foreach (var item in m_foodItemsToAdd)
        {
            item.DeInit();
        }
        m_foodItemsToAdd.Clear();
        m_foodItemsToDel.Clear();
		
		m_cleaning = false;
	}

	/// <summary>
	/// De-initializes only spawners, preparers, holders and food items, leaving other kinds
	/// registered. Queued removals are then applied; queued additions are not.
	/// </summary>
	public void CleanFood()
	{
	    foreach( var item in m_foodItems )
	    {
	        if (item is Spawner)
	        {
		        item.DeInit();
	        }
	        else if (item is Preparer)
	        {
	            item.DeInit();
	        }
	        else if (item is Holder)
	        {
	            item.DeInit();
	        }
	        else if (item is FoodItem)
	        {
	            item.DeInit();
	        }
	    }

        if (m_foodItemsToDel.Count > 0)
        {
            for (int i = 0; i < m_foodItemsToDel.Count; i++)
            {
                m_foodItems.Remove(m_foodItemsToDel[i]);
            }
            m_foodItemsToDel.Clear();
        }
	}

	public void RegisterItem(KitchenItem dobj)
	{
        // The item joins the live list on the next enabled Tick.
        m_foodItemsToAdd.Add(dobj);

		if (dobj.IsActive())
		{
            ElementsManager.Instance().RegisterItem(dobj.activeItem);
		}
	}

	public void DeregisterItem(KitchenItem dobj)
	{
        if (!m_cleaning)
        {
            m_foodItemsToDel.Add(dobj);
        }

		if (dobj.IsActive())
		{
            ElementsManager.Instance().DeregisterItem(dobj.activeItem);
		}
	}

	public void Tick(float delta)
	{
		// While disabled, queued changes accumulate and are applied on the first enabled Tick.
		if (!m_enabled)
			return;

	    // Additions are applied before removals, so an item added and removed in the same frame is
	    // gone.
        if (m_foodItemsToAdd.Count > 0)
        {
            for (int i = 0; i < m_foodItemsToAdd.Count; i++)
            {
                m_foodItems.Add(m_foodItemsToAdd[i]);
            }
            m_foodItemsToAdd.Clear();
        }

	    if (m_foodItemsToDel.Count > 0)
	    {
            for (int i = 0; i < m_foodItemsToDel.Count; i++)
            {
                m_foodItems.Remove(m_foodItemsToDel[i]);
            }
            m_foodItemsToDel.Clear();
        }

		foreach (var item in m_foodItems)
		{
			item.Tick(delta);
		}
	}

	/// <summary>
	/// Returns the first empty holder with the id, in list order, or null when none is empty or
	/// registered.
	/// </summary>
	public Holder FindEmptyHolderWithId(string id)
	{
		Holder retVal = null;
		foreach (var item in m_foodItems)
		{
			if (item.GetId() == id)
			{
				Holder h = item as Holder;
				if (h.isEmpty)
				{
					retVal = h;
					break;
				}
			}
		}
		return retVal;
	}

	/// <summary>
	/// Returns false as soon as any item with the id is occupied, and true otherwise, including
	/// when no item has that id. Two empty holders give true; one empty and one full give false.
	/// </summary>
	public bool TereAreEmtyHoldersWithId(string id)
	{
		foreach (var item in m_foodItems)
		{
			if (item.GetId() == id)
			{
				Holder h = item as Holder;
				if (!h.isEmpty)
				{
					return false;
				}
			}
		}
		return true;
	}

	public Preparer FindEmptyPreparerWithId(string id)
	{
		Preparer retVal = null;
		foreach (var item in m_foodItems)
		{
			if (item.GetId() == id)
			{
				Preparer preparer = item as Preparer;
				if (preparer.isEmpty)
				{
					retVal = preparer;
					break;
				}
			}
		}
		return retVal;
	}

	public bool TereAreEmtyPreparersWithId(string id)
	{
		foreach (var item in m_foodItems)
		{
			if (item.GetId() == id)
			{
				Preparer preparer = item as Preparer;
				if (!preparer.isEmpty)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Resets only live items; items still queued for addition are skipped.
	/// </summary>
	public void Reset()
	{
		foreach (var item in m_foodItems)
		{
			item.Reset();
		}
	}

	public void SetEnabled(bool enabled)
	{
		m_enabled = enabled;
	}

	private List<KitchenItem> m_foodItems;
    private List<KitchenItem> m_foodItemsToAdd;
    private List<KitchenItem> m_foodItemsToDel;
	private bool m_cleaning = false;
	private bool m_enabled = true;
}
