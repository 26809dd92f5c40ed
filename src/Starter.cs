/*
 * Creates the game's managers in a fixed order when the scene starts, then destroys its own
 * object. StoreManager is created before GameCenterManager because the GameCenterManager
 * constructor reads the current store. FrontendManager's LateActivate runs 0.5 s later through
 * Schedule.
 */
using UnityEngine;

public class Starter : MonoBehaviour
{
	void Start()
	{
		SingletonGameObject<FrontendManager>.Instance().Load();
		Singleton<SoundManager>.Instance();
		Singleton<StoreManager>.Instance().InitStore();
		SingletonGameObject<CrossPromoHelper>.Instance();
		SingletonGameObject<TutorialManager>.Instance();
		SingletonGameObject<FontManager>.Instance();
		Singleton<GameCenterManager>.Instance();
		Schedule.Action(SingletonGameObject<FrontendManager>.Instance().LateActivate, 0.5f);
		Destroy(gameObject);
	}
}
