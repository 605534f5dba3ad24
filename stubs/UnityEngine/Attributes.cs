// Stand-in for the Unity engine's inspector attributes the scripts carry.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
