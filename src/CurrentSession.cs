/*
 * Collects per-level statistics for one play session and folds them into the player's stored
 * profile statistics. StartGame gives the session a fresh Statistics object and subscribes to the
 * customer manager's served and handled events. The handlers count dishes, drinks, served clients
 * and lost clients, and re-raise EventServedFood and EventServedClient for listeners. EndGame must
 * follow StartGame: it unsubscribes, adds profit and tips, updates streak and best-value keys, and
 * hands everything to the profile's Merge, which saves. Merge sums some keys and overwrites
 * others, so several values here are set to make the merged result come out right rather than to
 * hold their literal meaning.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;


public class CurrentSession
{
    public event Action<Statistics.Key> EventServedFood;
    public event Action<int> EventServedClient;

    /// <summary>
    /// Counts for the current session only; the profile's totals change only at EndGame, through
    /// the merge and the minigame mask.
    /// </summary>
    private Statistics m_statistics = new Statistics();

    public void StartGame()
    {
        m_statistics = new Statistics();
        // Handlers are attached on each StartGame and detached in EndGame; removing a newly built
        // delegate works because delegates for the same method on the same target compare equal.
        CustomerManager.Instance().EventCustomerServed += new Action<Statistics.Key>(OnCustomerServed);
        CustomerManager.Instance().EventCustomerHandeled += new Action<bool>(OnCustomerHandeled);
    }

    public void EndGame()
    {
        CustomerManager.Instance().EventCustomerServed -= new Action<Statistics.Key>(OnCustomerServed);
        CustomerManager.Instance().EventCustomerHandeled -= new Action<bool>(OnCustomerHandeled);

        ProgressManager pm;

        pm = Singleton<ProgressManager>.Instance();

        Statistics pstat = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics();

        // Best-value keys are overwritten by Merge rather than summed, so they are first copied
        // from the profile; otherwise a session that did not reach the end would reset them to 0.
        m_statistics[Statistics.Key.st_max_earned_per_level] = pstat[Statistics.Key.st_max_earned_per_level];
        m_statistics[Statistics.Key.st_max_all_clients_served_chain] = pstat[Statistics.Key.st_max_all_clients_served_chain];
        m_statistics[Statistics.Key.st_max_loose_chain] = pstat[Statistics.Key.st_max_loose_chain];

        if (pm.IsGameEnded())
        {
            m_statistics[Statistics.Key.st_money_earned] += pm.GetProfit();
            m_statistics[Statistics.Key.st_money_tips] += pm.GetTips();

            // Example: a stored best of 500 and a profit of 650 writes 650, which the overwrite
            // then keeps.
            m_statistics[Statistics.Key.st_max_earned_per_level] = Mathf.Max(pstat[Statistics.Key.st_max_earned_per_level], pm.GetProfit());

            if (!SingletonGameObject<MainManager>.Instance().IsMiniGame())
            {
                // The current-chain key is summed by Merge, so storing 1 adds one level to the
                // profile's running chain. Example: stored current 3 and best 5 give best max(5,
                // 4) = 5, and the merged current becomes 4.
                if (m_statistics[Statistics.Key.st_clients_lost] == 0)
                {
                    m_statistics[Statistics.Key.st_cur_max_all_client_served_chain] = 1;
                    m_statistics[Statistics.Key.st_max_all_clients_served_chain] = Mathf.Max(pstat[Statistics.Key.st_max_all_clients_served_chain], pstat[Statistics.Key.st_cur_max_all_client_served_chain] + 1);
                }
                else
                {
                    //chain is  break
                    m_statistics[Statistics.Key.st_max_all_clients_served_chain] = pstat[Statistics.Key.st_max_all_clients_served_chain];
                    // Storing the negated profile value makes the summed result 0, which resets
                    // the running chain; e.g. 3 + (-3) = 0.
                    m_statistics[Statistics.Key.st_cur_max_all_client_served_chain] = -pstat[Statistics.Key.st_cur_max_all_client_served_chain];
                }

                // Losing streaks use the same scheme: a level counts toward the streak only when
                // the goal was missed and Players().GetMode() is false.
                if (!pm.IsGoalAchieved() && !SingletonGameObject<Profile>.Instance().Players().GetMode())
                {
                    m_statistics[Statistics.Key.st_cur_max_loose_chain] = 1;
                    m_statistics[Statistics.Key.st_max_loose_chain] = Mathf.Max(pstat[Statistics.Key.st_max_loose_chain], pstat[Statistics.Key.st_cur_max_loose_chain] + 1);
                }
                else
                {
                    //chain is  break
                    m_statistics[Statistics.Key.st_max_loose_chain] = pstat[Statistics.Key.st_max_loose_chain];
                    m_statistics[Statistics.Key.st_cur_max_loose_chain] = -pstat[Statistics.Key.st_cur_max_loose_chain];
                }
            }
            else
            {
                // Merge leaves this key untouched, so the mask is written straight into the
                // profile statistics. Bit loc is set, so location 2 adds the value 4, and the
                // change is saved by the Merge below.
                int mask = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_minigames_played];
                int loc = SingletonGameObject<MainManager>.Instance().GetCurrentLocation();
                mask |= (1 << loc);
                SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_minigames_played] = mask;
            }

            // Merge sums this key, so setting it to 1 adds one to the profile's count of played
            // levels.
            m_statistics[Statistics.Key.st_levels_played] = 1;
        }

        // This runs whether or not the game ended, so served and lost counts from an unfinished
        // level are still added.
        SingletonGameObject<Profile>.Instance().ProfStatistics().Merge(m_statistics);
    }

    private void OnCustomerHandeled(bool satisfied)
    {
        if (satisfied)
        {
            m_statistics[Statistics.Key.st_clients_served]++;

            // Profile totals are not merged until EndGame, so adding both gives the all-time count
            // including this session.
            int currentServed = m_statistics[Statistics.Key.st_clients_served] + SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_clients_served];

            if (EventServedClient != null)
            {
                EventServedClient(currentServed);
            }
        }
        else
        {
            m_statistics[Statistics.Key.st_clients_lost]++;
        }
    }

    private void OnCustomerServed(Statistics.Key key)
    {
        // Every received key is counted, and the six drink keys below also raise the combined
        // drinks counter.
        m_statistics[key]++;

        switch (key)
        {
            case Statistics.Key.st_served_lemonade:
            case Statistics.Key.st_served_shake:
            case Statistics.Key.st_served_cocktails:
            case Statistics.Key.st_served_cola:
            case Statistics.Key.st_served_tea:
            case Statistics.Key.st_served_coffee:
                m_statistics[Statistics.Key.st_served_drinks]++;
                break;
        }

        if (EventServedFood != null)
        {
            EventServedFood(key);
        }
    }

    public Statistics GetStatistics()
    {
        return m_statistics;
    }
}
