/*
 * Asset, made from the Create menu, holding a gradient, a size and two flags.
 */
using UnityEngine;
using UnityEditor;

[CreateAssetMenu]
public class RampAsset : ScriptableObject
{
    public bool up = false;//for forground
    public Gradient gradient = new Gradient();
    public int size = 16;
    public bool overwriteExisting = true;
}
