/*
 * Fits a 720×1280 virtual screen into the device screen with bars on the long axis. For 1080×2400,
 * the ratio 2.22 exceeds 1.78, so the adjustment is 0.8 and screenSize becomes (0, 240, 1080,
 * 1920). displayRatio is then 1.5×1.5, while displayRatio2, which ignores the bars, is 1.5×1.875.
 */
using UnityEngine;

public static class VirtualScreen
{
	public static int width { get { return 720; } }
	public static int height { get { return 1280; } }

	public static Vector2 displayRatio { get; private set; }
	public static Vector2 displayRatio2 { get; private set; }
	public static Rect screenSize { get; private set; }

	public static void Initialize()
	{
		float _virtualRatio = 1280.0f / 720.0f;
		float _screenRatio = (float)Screen.height / Screen.width;
		Rect _viewport;
		if (_virtualRatio > _screenRatio)
		{
			float _adjustment = _screenRatio / _virtualRatio;
			_viewport = new Rect((1.0f - _adjustment) / 2, 0, _adjustment, 1);
		}
		else
		{
			float _adjustment = _virtualRatio / _screenRatio;
			_viewport = new Rect(0, (1.0f - _adjustment) / 2, 1, _adjustment);
		}
		float _left = _viewport.x * Screen.width;
		float _top = _viewport.y * Screen.height;
		float _width = _viewport.width * Screen.width;
		float _height = _viewport.height * Screen.height;
		screenSize = new Rect(_left, _top, _width, _height);

		displayRatio = new Vector2(screenSize.width / VirtualScreen.width, screenSize.height / VirtualScreen.height);
		displayRatio2 = new Vector2((float)Screen.width / VirtualScreen.width, (float)Screen.height / VirtualScreen.height);
	}
}
