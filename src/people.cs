using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Public fields are serialized by Unity, so renaming one loses its saved Inspector values.
/// </summary>
public class people : MonoBehaviour
{
    public int _base; //Camp's pos number
    public int _act; //Where the person is going to
    public int action; //Action mode
    public string shape; //Body shape (If necessary)
    public SpriteRenderer spriteRender;
    public pos pos;
    public int hasGold;
    public int lastLeftRight;
    public holePos holePos;
}
