/*
 * Owns every achievement instance, initialises them at start-up and passes game start, game end
 * and language changes on to them. Only achievements that are not yet achieved after Init
 * subscribe to the achieved event, and only unachieved ones receive StartGame and EndGame. When
 * one fires, the manager shows its description, adds a scoop to the players' profile, saves
 * achievement progress, plays the attached sound and reports the achievement to the Game Center
 * manager by its position in the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * Manager for achievement operations and hides Achievement type implementation from other classes
 */
public class AchievementManager : SingletonGameObject<AchievementManager>
{
	// All instances of achievements should be here
	private List<Achievement> m_achievements;
	
	[SerializeField]private AllStarsAchievements		m_allStars;

	[SerializeField]private ServeFoodAchievement 		m_serveDrink;
	[SerializeField]private ServeFoodAchievement 		m_servePizza;
	[SerializeField]private ServeFoodAchievement 		m_serveCoffee;
	[SerializeField]private ServeFoodAchievement 		m_servePancakes;
	[SerializeField]private ServeFoodAchievement 		m_serveCocktails;
	[SerializeField]private ServeFoodAchievement 		m_serveMeals;

	[SerializeField]private ServeClientAchievement 		m_serveClient1;
	[SerializeField]private ServeClientAchievement 		m_serveClient2;
	[SerializeField]private ServeClientAchievement 		m_serveClient3;

	[SerializeField]private EarnMoneyAchievement 		m_recieveCoins1;	
	[SerializeField]private EarnMoneyAchievement 		m_recieveCoins2;	
	[SerializeField]private EarnMoneyAchievement 		m_recieveCoins3;	

	[SerializeField]private EarnMoneyAchievement 		m_recieveTips;	
	[SerializeField]private EarnMoneyAchievement		m_earnMoneyPerLevel;

	[SerializeField]private ServeClientChainAchievement m_serveClientChain;	
	[SerializeField]private ServeClientChainAchievement m_serveAllClients;	

	[SerializeField]private CompleteGameAchievement 	m_completeGame;	
	[SerializeField]private CompleteGameWithStarAchievement m_completeGameWithStars;

	[SerializeField]private BuyUpgradesAchievement 		m_buyUpgrades;
	
	/**
	 * Inits all achievement instanced and registers callbacks for new achiement
	 */
	protected override void Init()
	{
		// The order of this list, not the field order, fixes each achievement's reported index in
		// OnAchieved, so inserting or reordering entries shifts the index reported for every later
		// entry; for example m_serveDrink is reported as 2.
		m_achievements = new List<Achievement>
		{ 
			m_allStars,
			m_serveAllClients, 
			m_serveDrink,
			m_servePizza,
			m_serveCoffee,
			m_servePancakes,
			m_serveCocktails,
			m_serveMeals,
			m_recieveCoins1,
			m_recieveCoins2,
			m_recieveTips,
			m_buyUpgrades,
			m_recieveCoins3,
			m_serveClientChain,
			m_serveClient1,
			m_serveClient2,
			m_serveClient3,
			m_earnMoneyPerLevel,
			m_completeGame,
			m_completeGameWithStars
		};

		foreach(Achievement achievement in m_achievements) 
		{
			achievement.Init();

			// Achievements already achieved after their Init are never subscribed, so they cannot
			// reach OnAchieved during this session.
			if (!achievement.IsAchieved())
			{
				achievement.EventAchieved += OnAchieved;
			}
		}
		// Registers the AudioSource attached to this object, the same one OnAchieved plays and
		// DeInit deregisters.
		SoundManager.Instance().RegisterSound(audio, false);
    }
	
	/**
	 * Unregisters callbacks
	 */
	protected override void DeInit()
	{
		SoundManager.Instance().DeregisterSound(audio, false);
        foreach(Achievement achievement in m_achievements) 
		{
			achievement.DeInit();
		}
    }
	
	// Achievement achieved callback
	private void OnAchieved(Achievement achievement)
	{
		MessageManager.Instance().AddMessage(achievement.GetDesc());
		Profile.Instance().Players().AddScoop();
		Profile.Instance().Achievements().Save();
        audio.Play();
		// The position in m_achievements built in Init is the identifier passed on, so it depends
		// on that list's order.
		int index = m_achievements.IndexOf(achievement);
		GameCenterManager.Instance().ReportAcievement(index);
    }
	
	/**
	 * Call start game for all non-achieved achievements
	 */
	public void StartGame()
	{
		foreach(Achievement achievement in m_achievements) 
		{
			// Achieved ones are skipped, so a completed achievement does no per-game tracking.
			if (!achievement.IsAchieved())
			{
				achievement.StartGame();
			}
		}
    }
	
	public void OnLanguageChange()
	{
		// Unlike StartGame and EndGame, every achievement gets this, achieved or not.
		foreach(Achievement achievement in m_achievements) 
		{
			achievement.OnLanguageChange();
		}
	}

	/**
	 * Call end game for all non-achieved achievements
	 */
	public void EndGame()
	{
		foreach(Achievement achievement in m_achievements) 
		{
			if (!achievement.IsAchieved())
			{
				achievement.EndGame();
			}
		}
    }
    
    public AudioSource GetAudioSource()
    {
        return audio;
    }
    
    public List<Achievement> GetAchievements()
    {
        return m_achievements;
    }
}
