/*
 * Startup stage of a manager: not started, starting or started.
 */
namespace MIVEFEN.Shared
{
public enum EManagerState
{
	NotStarted,
	Starting,
	Started
}
}
