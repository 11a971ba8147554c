/*
 * Empty MonoBehaviour base; StageMgr tracks the active scene's stage through this type.
 */
using UnityEngine;

public class StageBase : MonoBehaviour
{
	
}
