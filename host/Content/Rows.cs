// The scrolling lists' rows, as each scene's Content sets them (see Scenes.cs): a list makes its rows as clones of its template, so
// the template holds the row's component, the row's refresh on the template's onRefresh and the row's references to its scene's
// objects, as a scene file holds them. A list whose code fills its rows another way (the payment list makes its own) keeps that way.
using System;
using System.Linq;
using System.Reflection;
using Extra.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	// A list scrolls down its lines, a paging view across its pages; each builds on its start and its grid follows its ScrollRect.
	static T Row<T>(ItemScrollView _list, params Component[] _scene) where T : MonoBehaviour
	{
		_list.createOnStart = true;
		Scroll(_list.layoutGroupItem, _list.layoutGroupItem.scrollRect, false);
		return Row<T>(_list.layoutGroupItem, _scene);
	}
	static T Row<T>(PagingView _pages, params Component[] _scene) where T : MonoBehaviour
	{
		_pages.createOnStart = true;
		Scroll(_pages.layoutGroupPage, _pages.scrollRectPaging.scrollRect, true);
		return Row<T>(_pages.layoutGroupPage, _scene);
	}

	// The grid is its ScrollRect's content, inside the ScrollRect's view (in place of the blank ScrollRect and content made for it) at
	// its top-left corner, and the ScrollRect moves it along one axis.
	static void Scroll(GridLayoutGroupEco _grid, ScrollRect _view, bool _horizontal)
	{
		if (_grid.scrollRect != _view)
		{
			UnityEngine.Object.DestroyImmediate(_grid.scrollRect.gameObject);
			_grid.scrollRect = _view;
		}
		if (_view.transform.IsChildOf(_grid.transform))
		{
			_view.transform.SetParent(_grid.transform.parent, false);
			_view.transform.SetSiblingIndex(_grid.transform.GetSiblingIndex());
		}
		if (_view.content != null && _view.content.parent == _view.transform)
			UnityEngine.Object.DestroyImmediate(_view.content.gameObject);
		_grid.transform.SetParent(_view.transform, false);
		_view.content = (RectTransform)_grid.transform;
		_view.content.anchorMin = _view.content.anchorMax = _view.content.pivot = new Vector2(0f, 1f);
		_view.horizontal = _horizontal;
		_view.vertical = !_horizontal;
	}

	// The list's view holds _lines lines of cells _height high, as its code counts them.
	static void View(ItemScrollView _list, int _lines, float _height)
	{
		GridLayoutGroupEco _grid = _list.layoutGroupItem;
		_grid.cellSize.y = _height;
		RectTransform _view = (RectTransform)_grid.scrollRect.transform;
		_view.sizeDelta = new Vector2(_view.sizeDelta.x, _lines * (_height + _grid.spacing.y) - _grid.spacing.y);
	}

	// The template (hidden: the rows are its clones) holds the row: its component, added blank and filled as the stand-in fills what a
	// scene lacks; its one OnRefresh... method on the template's onRefresh; each of the scene's objects given in the row's fields of
	// that object's type, in place of the blank made for it.
	static T Row<T>(GridLayoutGroupEco _grid, params Component[] _scene) where T : MonoBehaviour
	{
		LayoutElementEco _template = _grid.elementContainer;
		_template.gameObject.SetActive(false);
		T _row = _template.GetComponent<T>();
		foreach (FieldInfo _field in typeof(T).GetFields())
			foreach (Component _object in _scene.Where(_field.FieldType.IsInstanceOfType))
			{
				if (_field.GetValue(_row) is Component _blank && _blank.transform.parent == _template.transform)
					UnityEngine.Object.DestroyImmediate(_blank.gameObject);
				_field.SetValue(_row, _object);
			}
		MethodInfo _refresh = typeof(T).GetMethods().Single(_m => _m.Name.StartsWith("OnRefresh") && _m.GetParameters().Select(_p => _p.ParameterType).SequenceEqual(new[] { typeof(LayoutElementEco) }));
		_template.onRefresh.AddListener((UnityAction<LayoutElementEco>)Delegate.CreateDelegate(typeof(UnityAction<LayoutElementEco>), _row, _refresh));
		return _row;
	}

	// The row's parts that its prefab lacks: empty, without the blanks made for them.
	static T None<T>(T _row, params string[] _fields) where T : Component
	{
		foreach (FieldInfo _field in _fields.Select(typeof(T).GetField))
		{
			UnityEngine.Object.DestroyImmediate(((Component)_field.GetValue(_row)).gameObject);
			_field.SetValue(_row, null);
		}
		return _row;
	}
}
