using UnityEngine;

// Builds the cutscene scenes "cs_00".."cs_05" (loaded additively by CutsceneManager; 0 player
// creation, 1-4 location intros, 5 game over): GameObject "Cutscene" with its music source and
// the Cutscene component. The art isn't written, so every scene is the same blank cutscene.
public static class CutsceneScene
{
    public static void Build()
    {
        GameObject go = new GameObject("Cutscene");
        go.AddComponent<AudioSource>();
        Cutscene cutscene = go.AddComponent<Cutscene>();
        // Blank placeholder for the frame the cutscene draws.
        EngineHost.SetField(cutscene, "m_frame", new Texture2D(1, 1));
    }
}
