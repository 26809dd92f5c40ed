/*
 * Holds one integer counter per Key and defines how a session's counters combine with stored ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class Statistics
{
    /// <summary>
    /// Merge compares keys by value, so order matters. Members up to
    /// st_cur_max_all_client_served_chain, plus st_levels_played, are summed. The four from
    /// st_max_win_chain to st_max_earned_per_level are replaced, and the rest are left alone.
    /// </summary>
    public enum Key
    {
        st_served_pizza,                    //0
        st_served_pasta,                    //1
        st_served_lemonade,                 //2
        st_served_soup,                     //3
        st_served_icecream,                 //4
        st_served_cake,                     //5
        st_served_shake,                    //6
        st_served_cocktails,                //7
        st_served_cola,                     //8
        st_served_nuggets,                  //9
        st_served_big_plate,                //10
        st_served_pancakes,                 //11
        st_served_bow_plate,                //12
        st_served_pelmeni,                  //13
        st_served_tea,                      //14
        st_served_coffee,                   //15
        st_served_france_plate,             //16
        st_served_onion_rings,              //17
        st_served_shrimp,                   //18
        st_served_drinks,                   //19

        st_clients_served,                  //20
        st_clients_lost,                    //21
        st_money_earned,                    //22
        st_money_tips,                      //23

        st_cur_max_win_chain,               //24
        st_cur_max_loose_chain,         //25
        st_cur_max_all_client_served_chain, //26

        st_max_win_chain,                   //27
        st_max_loose_chain,             //28
        st_max_all_clients_served_chain,    //29

        st_max_earned_per_level,            //30

        st_levels_played,                   //31

        st_quits_after_rateus,              //32
        st_rateus_shown,                    //33
        st_levels_free,                     //34
        st_buy_upgrades,                    //35

        st_minigames_played                 //36
    }

    public Statistics()
    {
        // Casting 0 to count − 1 covers every member because the enum uses default numbering from
        // 0, so the indexer finds every key.
        int count = Enum.GetValues(typeof(Key)).Length;

        for (int i = 0; i < count; i++)
        {
            m_values.Add((Key)i, 0);
        }
    }

    public int this[Key key]
    {
        get
        {
            return m_values[key];
        }
        set
        {
            m_values[key] = value;
        }
    }

    public void Merge(Statistics stat)
    {
        Array values = Enum.GetValues(typeof(Key));

        foreach (Key i in values)
        {
            // Example: merging a session with st_clients_served 4 into a stored 10 gives 14, while
            // st_max_loose_chain is simply replaced by the session's value.
            if (i < Key.st_max_win_chain || i == Key.st_levels_played)
            {
                m_values[i] += stat[i];
            }
            else if (i < Key.st_levels_played)
            {
                m_values[i] = stat[i];
            }
        }
    }

    /// <summary>
    /// This initialiser runs before the constructor body, so the constructor can fill the
    /// dictionary.
    /// </summary>
    private Dictionary<Key, int> m_values = new Dictionary<Key, int>(Enum.GetValues(typeof(Key)).Length);
}
