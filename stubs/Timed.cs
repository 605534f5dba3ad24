// Stand-in for the plug-in component Timed: the game only names the type.
using UnityEngine;

public class Timed : Component { }
