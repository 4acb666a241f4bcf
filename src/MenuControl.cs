/*
 * Handles a clickable menu object: it tints red on hover and white on exit, and a click quits or
 * loads build index 1, depending on isQuit.
 */
using UnityEngine;

[System.Serializable]
public class MenuControl : MonoBehaviour
{

    public bool isQuit;

    public virtual void  OnMouseEnter()
    {
        GetComponent<Renderer>().material.color = Color.red;
    }
    public virtual void  OnMouseExit()
    {
        GetComponent<Renderer>().material.color = Color.white;
    }
    public virtual void  OnMouseDown()
    {
        if (isQuit)
            Application.Quit();
        else
            Application.LoadLevel(1);
    }
}
