/*
 * Describes an array or list target type, with IsArray and IsList flags. ElementType falls back to
 * JsonData while no element type has been set.
 */
using System;

namespace MIVEFEN.LitJson {
    internal struct ArrayMetadata
    {
        private Type elemType;

        #region Field
        public bool IsArray
        { get; set; }
        public bool IsList
        { get; set; }
        public Type ElementType
        {
            get
            {
                // A default struct leaves elemType null, so this fallback applies.
                if (elemType == null)
                    return typeof(JsonData);

                return elemType;
            }

            set {elemType = value; }
        }
        #endregion
    }
}
