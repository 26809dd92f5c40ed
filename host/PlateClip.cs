using UnityEngine;

// Plays the part of the plate's card clip ("new_Open"), which the stand-in's Animation doesn't
// animate: the card shows for m_length seconds of game time (at the state's speed), then the
// clip's end event calls AnimationEnd.
public class PlateClip : MonoBehaviour
{
    public float m_length = 2f;

    private float m_time;

    void Update()
    {
        Animation clip = animation;
        if (!clip.isPlaying)
        {
            m_time = 0;
            return;
        }
        m_time += Time.deltaTime * clip["new_Open"].speed;
        if (m_time >= m_length)
        {
            clip.Stop();
            gameObject.SendMessage("AnimationEnd");
        }
    }
}
