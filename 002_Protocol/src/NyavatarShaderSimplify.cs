/*
 * Bakes a layered avatar material into a single texture on the CPU. It reads the source material's
 * textures and colors into the public fields, samples each layer at the main texture's size and
 * blends them pixel by pixel. It then gives every target renderer a new material that uses the
 * named shader with the baked texture as _MainTex. Start runs this with the serialized source when
 * convertOnAwake is set. Each conversion overwrites the public fields, so they show the last
 * values used.
 */
using UnityEngine;


public class NyavatarShaderSimplify : MonoBehaviour {

	public Material	sourceMaterial;

	[Header("Material Properties")]
	public Texture2D	mainTex;
	public Color		mainColor;
	public Texture2D	foundationMask;
	public Color		maskColor;
	public Texture2D	patternTex;
	public Vector2		patternTexScale;
	public Vector2		patternTexOffset;
	public Color		patternColor;
	public Texture2D	patternAlpha;
	public Texture2D	clothesTex;
	public Color		clothesColor;
	public Texture2D	clothesMask;
	/// <summary>
	/// When set, each conversion replaces the mask, pattern and clothes colors with random opaque
	/// colors.
	/// </summary>
	public bool			testRandomColor;

	public bool		convertOnAwake		= true;
	public Renderer[]	targetRenderers	= new Renderer[0];

	void	Start (){
		if( convertOnAwake ){
			Convert( sourceMaterial, "Custom/Custom/NyaroccoAvatarSimple", targetRenderers );
		}
	}

	public void	Convert( Material _srcMaterial, string _shaderName, Renderer[] _renderers ){
		Material	newMaterial = new Material(Shader.Find( _shaderName ));
		// All properties are copied first; then only _MainTex is replaced with the baked texture.
		newMaterial.CopyPropertiesFromMaterial( _srcMaterial );
		newMaterial.SetTexture( "_MainTex", CreateTexture2D( _srcMaterial ) );
		// All renderers share this one material instance.
		for( int i = 0 ; i < _renderers.Length ; i++ ){
			_renderers[i].material = newMaterial;
		}
	}

    //---------------------------------------------------------------
    private void GetMaterialParam(Material _material)
    {
        mainTex         = _material.GetTexture("_MainTex") as Texture2D;
        mainColor       = _material.GetColor("_Color");
        foundationMask  = _material.GetTexture("_FoundationMask") as Texture2D;
        maskColor       = _material.GetColor("_MaskColor");
        patternTex      = _material.GetTexture("_PatternTex") as Texture2D;
        patternTexScale = _material.GetTextureScale("_PatternTex");
        patternTexOffset= _material.GetTextureOffset("_PatternTex");
        patternColor    = _material.GetColor("_PatternColor");
        patternAlpha    = _material.GetTexture("_PatternAlpha") as Texture2D;
        clothesTex      = _material.GetTexture("_ClothesTex") as Texture2D;
        clothesColor    = _material.GetColor("_ClothesColor");
        clothesMask     = _material.GetTexture("_ClothesMask") as Texture2D;

        if (testRandomColor)
        {
            maskColor     = new Color(Random.value, Random.value, Random.value, 1.0f);
            patternColor  = new Color(Random.value, Random.value, Random.value, 1.0f);
            clothesColor  = new Color(Random.value, Random.value, Random.value, 1.0f);
        }
    }

    //---------------------------------------------------------------
    private Texture2D CreateTexture2D(
          Material _material
        , TextureFormat _format = TextureFormat.RGBA32
    )
    {
        // 各成分を取得します。
		GetMaterialParam(_material);

        {
            // テクスチャサイズ
            int width   = mainTex.width;
            // Every layer is resampled to the main texture's size, so all the arrays have equal
            // length.
            int height  = mainTex.height;
            float patternUvX = patternTexOffset.x;
            float patternUvY = patternTexOffset.y;
            float patternUvW = patternTexScale.x;
            float patternUvH = patternTexScale.y;
            Color[] mainColors      = this.GetPixelsBilinear(mainTex,      width, height);
            Color[] maskColors      = this.GetPixelsBilinear(foundationMask, width, height);
            // Only the two pattern layers use the pattern texture's offset and scale; the others
            // cover the full 0–1 range.
            Color[] patternColors   = this.GetPixelsBilinear(patternTex,   width, height, patternUvX, patternUvY, patternUvW, patternUvH);
            Color[] patternAlphas   = this.GetPixelsBilinear(patternAlpha, width, height, patternUvX, patternUvY, patternUvW, patternUvH);
            Color[] clothesColors   = this.GetPixelsBilinear(clothesTex,   width, height);
            Color[] clothesMasks    = this.GetPixelsBilinear(clothesMask,  width, height);
            for( int i_p = 0 ; i_p < mainColors.Length ; i_p++ )
            {
                // The mask's blue channel blends from maskColor (b=0) to mainColor (b=1), and the
                // result multiplies the main texel; at b=0.5 the tint is halfway between the two
                // colors.
                Color mc = mainColors[i_p] * Color.Lerp( maskColor, mainColor , maskColors[i_p].b );	// 基本色に、アレンジベースをかけます。
                // The pattern weight is patternAlpha.b × mask.b, so the pattern shows only where
                // both are high; for example 0.5 × 1 gives a half blend.
                mc = Color.Lerp( mc, patternColors[i_p] * patternColor , patternAlphas[i_p].b * maskColors[i_p].b );	// そこにオプションの模様色をかけます。

                mc = Color.Lerp( mc, clothesColors[i_p] * clothesColor , clothesMasks[i_p].b );	// 衣装用の着色です。
                // The final alpha comes only from the clothes mask's blue channel and replaces any
                // earlier alpha.
                mc.a = clothesMasks[i_p].b;	// 透明度
                mainColors[i_p] = mc;
            }

			// テクスチャを生成します。
			Texture2D newTexture = new Texture2D( width, height, _format, false );
            // SetPixels needs width × height colors, and mainColors has exactly that many.
            newTexture.SetPixels( mainColors ); // テクスチャに新しい色をセットします。
			// The texture was created without mipmaps, and Apply(false) uploads it without
			// building any.
			newTexture.Apply( false );

			return	newTexture;
        }
    }

	//-- 指定位置の合成済シェーダーパラメータカラーを取得します。
	private Color[] GetPixelsBilinear( Texture2D _src, int _w, int _h, float _uvx = 0, float _uvy = 0, float _uvw = 1, float _uvh = 1 )
	{
			// GetPixels needs a readable source texture. The copy is RGB24, so every sampled alpha
			// is 1.
			Texture2D	colorNewTex = new Texture2D( _src.width, _src.height, TextureFormat.RGB24, false );
		colorNewTex.SetPixels( _src.GetPixels() );

        // Rows fill bottom to top and left to right, the order SetPixels expects.
        Color[] colors = new Color[_w * _h];
        int cnt = 0;
        for (int i_y = 0; i_y < _h; i_y++)
        {
            for (int i_x = 0; i_x < _w; i_x++)
            {
                // The UV is i/(w+1), scaled and offset; for w=4 the values are 0, 0.2, 0.4 and
                // 0.6, so sampling never reaches 1.
                float tx = (((i_x * 1.0f) / (float)(_w + 1)) * _uvw + _uvx);
                float ty = (((i_y * 1.0f) / (float)(_h + 1)) * _uvh + _uvy);
                // A UV pushed outside 0–1 by the offset or scale is resolved by the texture's wrap
                // mode.
                colors[cnt++] = colorNewTex.GetPixelBilinear(tx, ty);
            }
        }

		// The temporary copy is destroyed once sampling ends.
		Destroy( colorNewTex );
		return	colors;
    }

}
