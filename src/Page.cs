/*
 * Sets up its child level buttons with consecutive ids starting at the given id, hides those at or
 * past count, and registers each one in LevelManager's button array at its id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Page : MonoBehaviour
{
    public int id;
    public List<ButtonLevel> lsBtnLevel;

    internal void Init(int id, int count)
    {
        for(int i = 0; i < lsBtnLevel.Count; i++)
        {
            lsBtnLevel[i].Init(id+i, i<count);
            LevelManager.Instance.lsButton[id+i] = lsBtnLevel[i];
        }
    }
}
