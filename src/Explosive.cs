/*
 * Declares a serializable listener class that has no members.
 */
using System;
using UnityEngine;

[Serializable]
public class Explosive : IListener
{
}
