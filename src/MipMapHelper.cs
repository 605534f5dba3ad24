/*
 * Exposes a shared static instance and declares no other members.
 */
using UnityEngine;
using System;
using DBSystem;
using DBC;
using Object = UnityEngine.Object;
public class MipMapHelper
{
    public static readonly MipMapHelper Instance = new MipMapHelper();
}
