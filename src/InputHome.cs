/*
 * On each enable, resets the selection index to 0 and logs the compass.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using dorteDex;

public class InputHome : MonoBehaviour
{
    public Button[] arrBtnInScene;
    public int idSelect = -1;
    void OnEnable()
    {
        idSelect = 0;
        print(Input.compass);
    }
}
