using SoldeFen;
using UnityEngine;
using UnityEngine.UI;

namespace fenteZo.Pizza
{

  public class Sauce : MonoBehaviour
  {
    public Pizza pizza;
    private Image image;

    /// <summary>
    /// Shows slice i: a fill of the slice's size, turned to the slice's angle, in its mapped colour.
    /// </summary>
    public void Show(int i)
    {
      SetColor(pizza.Mapping(i % Pizza.COLORS));
      image.fillAmount = pizza.SliceSize;
      transform.localEulerAngles = new Vector3(0f, 0f, i * pizza.SliceAngle);
      gameObject.SetActive(true);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
    }

    public void SetColor(int color)
    {
      if (image == null)
        image = GetComponent<Image>();
      image.overrideSprite = GamePanel.Instance.spriteSauce[color];
    }
  }

}
