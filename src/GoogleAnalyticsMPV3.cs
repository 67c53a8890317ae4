/*
 * Declares GoogleAnalyticsMPV3 as an empty class with no members or behaviour.
 */
using UnityEngine;

public class GoogleAnalyticsMPV3 {}
