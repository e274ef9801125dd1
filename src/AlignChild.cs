/*
 * Defines alignment enums and a component holding one direction, run in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

public enum EAlignDirection
{
  Left,
  Center,
  Right
}

public enum EAlignType
{
  Size,
  Space
}

[ExecuteInEditMode]
public class AlignChild : MonoBehaviour
{
  public EAlignDirection align = EAlignDirection.Left;
}
