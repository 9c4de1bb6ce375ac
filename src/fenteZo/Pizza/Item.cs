/*
 * A pickup item. Init draws a random type and shows that type's sprite; Shoot applies the type's
 * effect through GamePanel or its current pizza, then hides the item.
 */
using SoldeFen;
using UnityEngine;
using UnityEngine.UI;

namespace fenteZo.Pizza
{

  public class Item : MonoBehaviour
  {
    private const int SMALL = 0;
    private const int DELETE_ALL = 1;
    private const int ONE_COLOR = 2;
    private const int SLOW = 3;

    private int type;

    /// <summary>
    /// Picks one of the items; its sprite is GamePanel.spriteItems[type].
    /// </summary>
    public void Init()
    {
      // Integer Range leaves out the upper bound: with Game's four item sprites, the type is 0 to
      // 3.
      type = Random.Range(0, GamePanel.Instance.spriteItems.Length);
      GetComponent<Image>().overrideSprite = GamePanel.Instance.spriteItems[type];
    }

    public void Shoot()
    {
      switch (type)
      {
        case SMALL: GamePanel.Instance.SmallItem(); break;
        case DELETE_ALL: GamePanel.Instance.DeleteAllItem(); break;
        case ONE_COLOR: GamePanel.Instance.OneColorItem(); break;
        case SLOW: GamePanel.Instance.Pizza.SlowItem(); break;
      }
      gameObject.SetActive(false);
    }
  }

}
