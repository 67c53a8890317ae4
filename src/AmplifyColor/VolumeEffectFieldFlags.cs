using System;
using System.Reflection;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace AmplifyColor
{
[Serializable]
public class VolumeEffectFieldFlags
{
    public string fieldName;
    public string fieldType;
    public bool blendFlag;


    public VolumeEffectFieldFlags( FieldInfo fieldInfo )
    {
        fieldName = fieldInfo.Name;
        fieldType = fieldInfo.FieldType.FullName;
    }

    public VolumeEffectFieldFlags( VolumeEffectField field )
    {
        fieldName = field.fieldName;
        fieldType = field.fieldType;
        blendFlag = true;
    }
}
}
