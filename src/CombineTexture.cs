/*
 * Feeds one sprite's texture and placement into a shared blending material as slot number index,
 * so several instances can fill the numbered texture, position and enable properties of the same
 * shader. Start builds the slot's property names and the stage-to-sprite size ratios. LateUpdate
 * then pushes the current sprite texture, a position scaled by the sprite's pixel size, and a flip
 * flag on every frame. UseEmptyTexture clears the slot's texture and skips those per-frame updates
 * until it is switched back off.
 */
using UnityEngine;

public class CombineTexture : MonoBehaviour {

	private SpriteRenderer sprRenderer;

    private string texName;
    private string enableTexName;
    private string xPosName;
    private string yPosName;

    private float width;
    private float height;

    private bool useEmptyTexture;

    public Material material;
    public int index;

	const int stageWidth  = 2089;
	const int stageHeight = 1557;

    public void UseEmptyTexture(bool value) {
        if (useEmptyTexture == value)
            return;

        useEmptyTexture = value;
        if (useEmptyTexture) {
            material.SetTexture(texName, null);
            material.SetFloat(enableTexName, 0.0f);
        }
        else {
            material.SetFloat(enableTexName, 1.0f);
        }
    }

    void Start() {
        sprRenderer = GetComponent<SpriteRenderer>();

        //---テクスチャパラメータの初期化---//
        Rect rect    = sprRenderer.sprite.rect;

        texName      = "_BlendTex" + index;
        enableTexName = "_Tex" + index + "Enabled";
        xPosName     = "_XPOS" + index;
        yPosName     = "_YPOS" + index;

        width        = rect.width;
        height       = rect.height;
        useEmptyTexture = false;

        // The ratios compare the 2089×1557 stage size to the sprite's pixel rect; a sprite 1024
        // pixels wide gives 2089 / 1024 ≈ 2.04.
        material.SetFloat("_XRatio" + index, CombineTexture.stageWidth  / width);
        material.SetFloat("_YRatio" + index, CombineTexture.stageHeight / height);
        material.SetFloat(enableTexName, 1.0f);
    }

    void LateUpdate() {
        if (useEmptyTexture)
            return;

        material.SetTexture(texName, sprRenderer.sprite.texture);
        // The world position is multiplied by 100, then divided by the sprite's pixel width or
        // height.
        material.SetFloat(xPosName, transform.position.x * 100 / width);
        material.SetFloat(yPosName, transform.position.y * 100 / height);

        //画像のフリップ
        if (index == 2) {
            string file = string.Empty;
            int a = 0, b = 0;

            float offset = GameManager.instance.player.GetImgOffset(out file, out a, out b) / 5.72f;
            material.SetFloat("_Offset", offset);
        }
        else if (index == 3) {
            material.SetFloat("_Tex3Enabled", 1.0f);
        }

        // _Flip is 1 when the object is mirrored through a negative x scale, and -1 otherwise.
        if (transform.localScale.x < 0.0f)
            material.SetFloat("_Flip",  1.0f);
        else  
            material.SetFloat("_Flip", -1.0f);
    }
}
