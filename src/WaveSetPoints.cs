/*
 * Serializable holder for one UnityScript Array field, trans, which starts empty.
 */
using UnityScript.Lang;

[System.Serializable]
public class WaveSetPoints
{
  public Array trans = new Array();
}
