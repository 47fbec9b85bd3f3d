using UnityEngine;

public class Tile : MonoBehaviour {
  public SpriteRenderer spriteRender;


  //Dia hinh + cac vat the
  public int _base = 0;

  // Action ngoi + diem di den
  public int _act = 0;
  public Vector3 target;
  /// <summary>
  /// Does nothing without an assigned spriteRender; removeGold passes null to clear gold.
  /// </summary>
  public void SetSprite(Sprite _sprite, bool show = true) {
    if (spriteRender) {
      spriteRender.sprite= _sprite;
      spriteRender.enabled = show;
    }
  }

}
