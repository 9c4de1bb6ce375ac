/*
 * Places one topping sprite at a random spot within a 200-unit radius of its parent, with a random
 * rotation.
 */
using SoldeFen;
using UnityEngine;
using UnityEngine.UI;

namespace fenteZo.Pizza
{
  public class Topping : MonoBehaviour
  {
    private const float PIZZA_RADIUS = 200f;
    private RectTransform rtm;
    private Image image;
    private bool init;

    public void Init(int index)
    {
      if (!init)
      {
        rtm = transform as RectTransform;
        image = GetComponent<Image>();
      }

      // Each colour index owns two consecutive sprites, so index 2 picks sprite 4 or 5 with equal
      // odds.
      int i = index * 2 + (Random.value < 0.5f ? 0 : 1);
      image.overrideSprite = GamePanel.Instance.spriteToppings[i];
      image.SetNativeSize();

      rtm.anchoredPosition = Random.insideUnitCircle * PIZZA_RADIUS;
      rtm.eulerAngles = new Vector3(0f, 0f, Random.Range(0f, 360f));
    }

  }
}
