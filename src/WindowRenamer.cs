#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class WindowRenamer
{
#if UNITY_EDITOR
	[MenuItem("Tools/WindowRenamer", false)]
#endif
	public static void Init()
	{
#if UNITY_EDITOR
		EditorWindow.GetWindow<RenamePointWindow>();
#endif
	}
}
