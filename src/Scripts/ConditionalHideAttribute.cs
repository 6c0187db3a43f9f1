/*
 * Inspector attribute that records the name of a source field, an index and a hide-in-inspector
 * flag. Its constructor only stores these values for a property drawer to read.
 */
using System;
using UnityEngine;

[AttributeUsage(
    AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Struct | AttributeTargets.Enum,
    Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
    public string ConditionalSourceField = string.Empty;
    public bool HideInInspector = false;
    public int ConditionalIndex;

    public ConditionalHideAttribute(string conditionalSourceField, int conditionalIndex = 0, bool hideInInspector = false)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.ConditionalIndex = conditionalIndex;
        this.HideInInspector = hideInInspector;
    }
}
