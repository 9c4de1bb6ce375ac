/*
 * Holds a set of cloud sprites and hands out one picked uniformly at random.
 */
using SoldeFen;
using UnityEngine;
using UnityEngine.UI;

namespace fenteZo.Pizza{

  public class BackgroundPanel : SSingleton<BackgroundPanel> 
  {
    public Sprite[] spriteClouds;

    public Sprite GetRandomCloud()
    {
      return spriteClouds[Random.Range(0, spriteClouds.Length)];
    }
  }
  
}
