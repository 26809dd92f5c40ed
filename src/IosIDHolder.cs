/*
 * Holds an ID string set through SetOdin1; its GameObject is destroyed on Awake.
 */
using UnityEngine;

public class IosIDHolder : MonoBehaviour
{
    public string ODIN1 = string.Empty;

    void Awake()
    {
        Destroy(gameObject);
    }

    public void SetOdin1(string odin1)
    {
        ODIN1 = odin1;
    }
}
