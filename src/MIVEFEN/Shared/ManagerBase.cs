/*
 * MonoBehaviour base with an auto-start flag and a state; ChangeState overwrites the state and
 * returns true.
 */
namespace MIVEFEN.Shared
{
using UnityEngine;

public class ManagerBase : MonoBehaviour
{
	[SerializeField]
    protected internal bool automaticStart;
	[SerializeField]
	protected internal EManagerState state;

    protected internal bool ChangeState(EManagerState nextState)
    {
        state = nextState;
        return true;
    }
}
}
