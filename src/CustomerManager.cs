/*
 * Runs the customers of one level. Init prepares the ordered customer list with chained appear
 * times and builds seat places from the configured rects, and each Tick moves a due customer from
 * the pending list into the active list, seats or queues it, and frees places when customers
 * leave. Draw renders active customers, counters track served and unserved customers, and events
 * tell listeners when a customer comes, is served or is handled. Reset replays the level with the
 * same objects, while Clean and EndGame empty the lists so Init must run again before another
 * level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
[RequireComponent(typeof(AudioSource))]
public class CustomerManager : SingletonGameObject<CustomerManager>
{
	/// <summary>
	/// A static constructor runs before Instance() is first reached, so the base flag is set for
	/// this type before any instance exists.
	/// </summary>
	static CustomerManager()
	{
		SingletonGameObject<CustomerManager>.sm_dontDestoyOnLoad = false;
	}
	
	public static CustomerManager Instance()
	{
		return SingletonGameObject<CustomerManager>.Instance();
	}

	//serialized attributes
	[SerializeField] private CustomerIndicator			m_customerIndicator;
	[SerializeField] private float 						m_movingSpeed = 1f;
	[SerializeField] private float 						m_clientBlackout = .4f;
	[SerializeField] private float 						m_moovementSmooth = .4f;
	[SerializeField] private Vector2 					m_coinsPosition;
	[SerializeField] private float 						m_startShakeMoment = 0.1f;
	[SerializeField] private float 						m_stepOffset;
	[SerializeField] private float 						m_shakeOffset;
	[SerializeField] private float 						m_amplitude;
	[SerializeField] private float 						m_shakeAmplitude;
	[SerializeField] private AudioClip 					m_cameSound;
	[SerializeField] private AudioClip 					m_servedSound;
	[SerializeField] private AudioSource				m_audioSource;
	[SerializeField] private TextureAtlas 				m_effectAtlas;
	/// <summary>
	/// Paired by index with m_placesRects: place i uses both rects i, so both arrays need the same
	/// length and at least five entries to cover the seat indices seeded in Init.
	/// </summary>
	[SerializeField] private Rect[] 					m_customerRects = new Rect[5];
	[SerializeField] private Rect[] 					m_placesRects = new Rect[5];
	[SerializeField] private HudAnimation				m_servedEffect;

	// counters
	private int 				m_customersCount;
	private int 				m_customersSatisfied;
	/// <summary>
	/// Starts at the level's customer count and drops by one through CustomerLeave or when a
	/// customer leaves from the queue without ever getting a seat.
	/// </summary>
	private int 				m_customersUnserved;
	private int 				m_currentCustomer;
	
	// containers
	private CustomerPlace[]		m_customerPlaces;
	private bool				m_enabled;
	/// <summary>
	/// Seat indices not currently occupied; seats are handed out from the front and freed seats are
	/// appended at the back.
	/// </summary>
	private List<int> 			m_freePlaces = new List<int>(5);	
	private List<Customer> 		m_activeCustomers = new List<Customer>(10);
	/// <summary>
	/// Customers whose appear time has not yet passed, in arrival order; Tick takes them from the
	/// front.
	/// </summary>
	private List<Customer> 		m_customers = new List<Customer>(40);
	/// <summary>
	/// Filled during Tick's loop and applied afterwards, because m_activeCustomers cannot be
	/// modified while it is being enumerated.
	/// </summary>
	private List<Customer> 		m_customersToDelete = new List<Customer>(5);

	// event declarations
	public event Action<Statistics.Key> EventCustomerServed;
	public event Action<bool> 			EventCustomerHandeled;
	public event Action<int, int> 		EventCustomerCame;

	/**
	 * Init internal objects and register audio source component
	 */
	protected override void Init()
	{
		SoundManager.Instance().RegisterSound(m_audioSource, false);
    }
	
	/**
	 * Init customers container and internal objects
	 */
	public void Init(List<Customer> customers, TextureAtlas customerAtlas, TextureAtlas foodAtlas)
	{
		// Seeds the seat order: the first customer gets place 2, the next 0, then 4, 3 and 1;
		// freed places are reused only after these.
		m_freePlaces.Add(2);
		m_freePlaces.Add(0);
		m_freePlaces.Add(4);
		m_freePlaces.Add(3);
		m_freePlaces.Add(1);
				
		m_customersCount = m_customersUnserved = customers.Count;
		m_customersSatisfied = 0;
		
		m_customers = customers;
		float prevAppearTime = 0f;
		
		m_effectAtlas.Init();
		
		m_currentCustomer = 0;

		float timeBonus = UpgradesManager.Instance().GetTimeBonus();
		
		// Each customer is given the previous customer's appear time, so the first starts from 0
		// and the list must be non-empty; all share the same upgrade time bonus.
		m_customers[0].Init(customerAtlas, foodAtlas, 0f, timeBonus, true);
		for (int i = 1; i < m_customers.Count; ++i)
		{
			prevAppearTime = m_customers[i - 1].GetAppearTime();
			m_customers[i].Init(customerAtlas, foodAtlas, prevAppearTime, timeBonus, false);
		}

		int placesCount = m_customerRects.Length;
		m_customerPlaces = new CustomerPlace[placesCount];
		for (int i = 0; i < placesCount; ++i)
		{
			m_customerPlaces[i] = new CustomerPlace(m_customerRects[i], m_placesRects[i]);
		}
		m_customersToDelete.Clear();
		m_enabled = true;
	}
	
	/**
	 * Reset internal objects for restart level
	 */
	public void Reset()
	{
		for (int i = 0; i < m_customerPlaces.Length; i++)
		{
			m_customerPlaces[i].Reset(m_customerRects[i], m_placesRects[i]);	
		}
		
		foreach (Customer customer in m_activeCustomers)
		{
			customer.Reset();	
		}

		foreach (Customer customer in m_customers)
		{
			customer.Reset();	
		}
	}

	/**
	 * Clean internal objects for exit to MainScreen
	 */
	public void Clean()
	{
		m_customerPlaces = null;
		m_activeCustomers.Clear();
		m_freePlaces.Clear();
		m_customers.Clear();	
	}

	/**
	 * Deinit callback
	 */
	protected override void DeInit()
	{
		SoundManager.Instance().DeregisterSound(m_audioSource, false);
		Clean();
		base.DeInit();
	}
	
	/**
	 * Get total level time
	 */
	public float GetLevelTime ()
	{
		// Reads the last customer still pending, so m_customers must be non-empty; the extra 1.5
		// seconds pads the level after that customer's appear and exit times.
		Customer last = m_customers[m_customers.Count - 1];
		return last.GetAppearTime() + last.GetExitTime() + 1.5f;
	}
	
	/**
	 * Main tick callback with manipulations customer moves and appear in level
	 */
	public void Tick()
	{
		if (!m_enabled)
			return;

		float delta = Time.deltaTime;
		
		foreach (Customer customer in m_activeCustomers)
		{
			customer.Tick(delta);
			if (customer.GetState() == Customer.State.Away)
			{
				// A leaving customer is removed once it is not half satisfied, or once it is and
				// its coins have been taken, so coins left at the place keep it active.
				if (customer.IsHalfSatisfied() && customer.CoinsTaken() || !customer.IsHalfSatisfied())
				{
					// A negative place means the customer never got a seat and left from the
					// queue, so it is counted as unserved here.
					if (customer.GetPlace() >= 0)
						m_freePlaces.Add(customer.GetPlace());
					else
						m_customersUnserved--;
				
					if (!customer.IsSatisfied() && EventCustomerHandeled != null)
						EventCustomerHandeled(false);
				
					m_customersToDelete.Add(customer);
				
					int place = customer.GetPlace();
					if (place >= 0)
					{
						m_customerPlaces[place].RemoveCustomer();
					}
				}
			}
			else if (customer.GetState() == Customer.State.Queue)
			{
				// Queued customers take the front free place as soon as one exists, so several can
				// be seated in the same tick.
				if (m_freePlaces.Count != 0)
				{
					customer.Start(m_freePlaces[0], m_currentCustomer++, m_effectAtlas, m_servedEffect);
					m_customerPlaces[m_freePlaces[0]].SetCustomer(customer);
					m_freePlaces.RemoveAt(0);
				}
			}
		}
		
		if (m_customersToDelete.Count > 0)
		{
			foreach (Customer customer in m_customersToDelete)
			{
				m_activeCustomers.Remove(customer);
			}
		}
			
		// Only the head of the pending list is checked, so at most one new customer arrives per
		// tick, and only after its appear time has passed.
		if (m_customers.Count > 0 && ProgressManager.Instance().GetCurrentTime() > m_customers[0].GetAppearTime())
		{
			// A pending customer is expected in the Away state before it starts; it is queued when
			// every place is taken.
			if (m_customers[0].GetState() == Customer.State.Away)
			{
				if (m_freePlaces.Count == 0)
				{
					m_customers[0].SetState(Customer.State.Queue);
				}
				else
				{
					m_customers[0].Start(m_freePlaces[0], m_currentCustomer++, m_effectAtlas, m_servedEffect);
					m_customerPlaces[m_freePlaces[0]].SetCustomer(m_customers[0]);
					m_freePlaces.RemoveAt(0);
				}
				
				m_activeCustomers.Add(m_customers[0]);
				m_customers.RemoveAt(0);
			}
		}

		m_customerIndicator.Tick(delta);
		m_customersToDelete.Clear();
	}

	/**
	 * End game callback
	 */
	public void EndGame()
	{
		// Every customer still active when the game ends is reported as not handled.
		for (int i = 0; i < m_activeCustomers.Count; ++i)
		{
			if (EventCustomerHandeled != null)
				EventCustomerHandeled(false);
        }
        Clean();
	}

	public void OnCustomerLeave()
	{
		
	}
    
    public void SetEnabled(bool enabled)
    {
        m_enabled = enabled;
    }
	
	public void Draw()
	{
		if (!m_enabled) 
			return;
		
		foreach (Customer customer in m_activeCustomers)
		{
			// Queued customers have no place and are skipped; waiting customers are drawn in a
			// second pass, after all the others.
			if (customer.GetState() != Customer.State.Queue &&
				customer.GetState() != Customer.State.Waiting)
					customer.Draw(m_customerPlaces[customer.GetPlace()].GetScreenRect().resultRect);	
		}

		foreach (Customer customer in m_activeCustomers)
		{
			if (customer.GetState() == Customer.State.Waiting)
				customer.Draw(m_customerPlaces[customer.GetPlace()].GetScreenRect().resultRect);	
		}

		m_customerIndicator.Draw();
	}
	
	public CustomerIndicator GetIndicator()
	{
		return m_customerIndicator;	
	}
	
	public float		GetMovingSpeed() {return m_movingSpeed;}
	public float 		GetStepOffset() {return m_stepOffset;}
	public float		GetShakeOffset() {return m_shakeOffset;}
	public float		GetAmplitude() {return m_amplitude;}
	public float		GetShakeAmplitude() {return m_shakeAmplitude;}
	public float 		GetStartShakeMoment() {return m_startShakeMoment;}
	public Rect 		GetCustomerPosition(int i) {return m_customerPlaces[i].GetScreenRect().resultRect;}
	
	public int 			GetTotalCustomersCount() {return m_customersCount;}
	public int 			GetUnservedCustomersCount() {return m_customersUnserved;}
	public int 			GetCustomersCount() { return m_activeCustomers.Count + m_customers.Count; }
	
	public float 		GetBlackout() {return m_clientBlackout;}
	public float 		GetSmooth() { return m_moovementSmooth; }
	public AudioSource  GetAudioSource() { return m_audioSource; }
	public List<Customer> GetActiveCustomers() {return m_activeCustomers;}
	
	/**
	 * Get coind from client
	 */
	public void GiveCoins(int place, int amount, int tips)
	{
		Vector2 pos = m_customerPlaces[place].GetScreenRect().position;
		pos.x += m_coinsPosition.x;
		pos.y += m_coinsPosition.y;

		SceneHelper.Instance().CreateCoins(pos, amount, tips, place);
	}

	/**
	 * customer leave update Statistics
	 */
	public void CustomerLeave(bool satisfied)
	{
		if (satisfied)
			m_customersSatisfied++;
			
		m_customersUnserved--;
	}
	
	/**
	 * Coins count changed -  take tips into account
	 */
	public void OnCoinsTake(int place)
	{
		// Every active customer at that place takes its money, which lets Tick remove a
		// half-satisfied leaving customer that was waiting for it.
		foreach (Customer customer in m_activeCustomers)
		{
			if (customer.GetPlace() == place)
			{
				customer.TakeMoney();
			}
		}
	}
	
	// Callback for client came
	public void OnCustomerCame(Customer customer)
	{
		if (EventCustomerCame != null)
			EventCustomerCame(customer.GetNumber(), MainManager.Instance().GetRealLevel());
		m_audioSource.clip = m_cameSound;
		m_audioSource.Play();
	}
	
	// Callback for served customer
	public void OnDishServed(Statistics.Key key, bool clientSatisfied)
	{
		m_audioSource.clip = m_servedSound;
		m_audioSource.Play();
		EventCustomerServed(key);
		if (clientSatisfied)
			EventCustomerHandeled(true);
	}
}
