/*
 * Menu-addable form of AmplifyColorBase that also runs in edit mode; it adds no members.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Amplify Color"), ExecuteInEditMode, ImageEffectTransformsToLDR]
public sealed class AmplifyColorEffect : AmplifyColorBase
{
}
