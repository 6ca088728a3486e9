/*
 * Serializable name, description and images for one gameplay menu entry.
 */
using UnityEngine;

[System.Serializable]
public  class GameplayMenuHolder {

    public string name;
    public string description;
    public Sprite[] images;

}
