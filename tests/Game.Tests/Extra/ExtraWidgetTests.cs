/*
 * Builds small UI hierarchies by hand and checks the Extra.UI recycled list, the paged list, and
 * the digit and count image widgets. Scroller makes a ScrollRect whose Content child carries the
 * layout group and one LayoutElementEco template with a Panel child. Each test wires that template
 * into its layout group and creates elements through the view. It then moves the scroll position
 * or the page and reads back each cell's index, position or sprite.
 */
using System.Collections.Generic;
using System.Linq;
using Extra.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Extra
{
	// Recycled and paged lists (GridLayoutGroupEco/Fix), ImageValue and ImageCount.
	public class ExtraWidgetTests
	{
		static T Child<T>(GameObject parent, string name) where T : Component
		{
			var go = new GameObject(name);
			// worldPositionStays false keeps the child's local values as created instead of
			// adjusting them to hold its world position.
			go.transform.SetParent(parent.transform, false);
			return go.AddComponent<T>();
		}

		// A ScrollRect of the given view size whose content holds a grid and a hidden cell template.
		static (ScrollRect, T, LayoutElementEco) Scroller<T>(string name, bool horizontal, Vector2 view) where T : Component
		{
			var scroll = new GameObject(name).AddComponent<ScrollRect>();
			scroll.horizontal = horizontal;
			scroll.vertical = !horizontal;
			((RectTransform)scroll.transform).sizeDelta = view;
			var grid = Child<T>(scroll.gameObject, "Content");
			var content = (RectTransform)grid.transform;
			// With anchors and pivot at the top-left, cell positions are measured down from the
			// content's top and so are negative.
			content.anchorMin = content.anchorMax = content.pivot = new Vector2(0, 1);
			scroll.content = content;
			var cell = Child<LayoutElementEco>(grid.gameObject, "Cell");
			cell.panel = new GameObject("Panel");
			cell.panel.transform.SetParent(cell.transform, false);
			return (scroll, grid, cell);
		}

		[Fact]
		public void ItemScrollViewRecyclesItsCellsAsItScrolls()
		{
			ExtraPlaybackTests.Fresh();
			var (scroll, eco, cell) = Scroller<GridLayoutGroupEco>("List", false, new Vector2(100, 300));
			eco.scrollRect = scroll;
			eco.elementContainer = cell;
			var view = scroll.gameObject.AddComponent<ItemScrollView>();
			view.layoutGroupItem = eco;
			view.Initialize();
			view.CreateElements(100);
			// Cells are 100 high (two items give a 200 content below). So 100 items make a 10000
			// content and a 9700 scroll range in the 300 view. Four cells cover three full lines
			// plus a partly shown one.
			Assert.Equal(new[] { 0, 1, 2, 3 }, eco.elements.Select(e => e.index));
			var refreshed = new List<int>();
			foreach (var e in eco.elements) e.onRefresh.AddListener(x => refreshed.Add(x.index));

			// 250 of 9700 scrolled: lines 2..5 show, so only the two top cells move down as 4 and 5.
			scroll.verticalNormalizedPosition = 1f - 250f / 9700f;
			// The cells that held 0 and 1 keep their slots in elements and take items 4 and 5, so
			// the list is not re-sorted.
			Assert.Equal(new[] { 4, 5, 2, 3 }, eco.elements.Select(e => e.index));
			Assert.Equal(new[] { 4, 5 }, refreshed);
			// Slot 1 now shows item 5, placed 5 × 100 = 500 below the top.
			Assert.Equal(-500f, ((RectTransform)eco.elements[1].transform).anchoredPosition.y);
			scroll.verticalNormalizedPosition = 0f;
			// At the bottom the four cells hold the last four items in order.
			Assert.Equal(new[] { 96, 97, 98, 99 }, eco.elements.Select(e => e.index));

			view.CreateElements(2);
			Assert.Equal(new[] { 0, 1 }, eco.elements.Select(e => e.index));
			// Recreating with two items resets the indices and shrinks the content to 2 × 100.
			Assert.Equal(200f, ((RectTransform)eco.transform).sizeDelta.y);
		}

		[Fact]
		public void ItemPagingViewFillsEachPageWithItsSliceOfItems()
		{
			ExtraPlaybackTests.Fresh();
			var (scroll, pages, page) = Scroller<GridLayoutGroupEco>("Pages", true, new Vector2(100, 100));
			pages.scrollRect = scroll;
			pages.elementContainer = page;
			var items = Child<GridLayoutGroupFix>(page.gameObject, "Grid");
			items.constraintCount = 2;
			items.elementContainer = Child<LayoutElementEco>(items.gameObject, "Item");
			items.elementContainer.panel = new GameObject("Panel");
			items.elementContainer.panel.transform.SetParent(items.elementContainer.transform, false);
			var paging = scroll.gameObject.AddComponent<ScrollRectPaging>();
			paging.scrollRect = scroll;
			paging.layoutGroupEco = pages;
			var view = scroll.gameObject.AddComponent<ItemPagingView>();
			view.layoutGroupPage = pages;
			view.layoutGroupItem = items;
			view.scrollRectPaging = paging;

			view.Initialize(4);
			view.CreateElements(10);
			// Four items per page over 10 items gives ceil(10 / 4) = 3 pages, shown through two
			// page cells in the 100-wide view.
			Assert.Equal(3, view.pageCount);
			Assert.Equal(2, pages.elements.Count);
			Indices(pages.elements[1], 4, 5, 6, 7);

			// The last page reuses the first page cell and shows items 8 and 9 of 10.
			view.WarpPage(2);
			Assert.Equal(2, view.pageIndex);
			// Slots with no item take index -1, and their panels are hidden.
			Indices(pages.elements[0], 8, 9, -1, -1);
			Assert.False(pages.elements[0].GetComponentInChildren<GridLayoutGroupFix>().elements[3].panel.activeSelf);
		}

		static void Indices(LayoutElementEco page, params int[] expected)
		{
			Assert.Equal(expected, page.GetComponentInChildren<GridLayoutGroupFix>().elements.Select(e => e.index));
		}

		[Fact]
		public void ImageValueDrawsDigitsSignAndCommasAndImageCountStacksDownFromTheTop()
		{
			ExtraPlaybackTests.Fresh();
			var go = new GameObject("Value");
			var value = go.AddComponent<ImageValue>();
			value.images = Enumerable.Range(0, 4).Select(i => Child<Image>(go, "Digit" + i)).ToList();
			value.commas = new List<Image> { Child<Image>(go, "Comma") };
			// Ten separate sprites, so a slot's digit is its sprite's index in this array.
			value.spriteNumbers = Enumerable.Range(0, 10).Select(i => Sprite.Create(null, new Rect(0, 0, 4, 4), Vector2.zero)).ToArray();
			value.spriteMinus = Sprite.Create(null, new Rect(0, 0, 4, 4), Vector2.zero);
			value.zeroSuppress = true;
			value.showComma = true;
			value.minValue = -999;
			value.maxValue = 9999;

			value.value = 1234;
			// Slot 3 holds 1234's thousands digit, so the slots run from the ones digit upward.
			Assert.Equal(value.spriteNumbers[1], value.images[3].sprite);
			Assert.True(value.commas[0].gameObject.activeSelf);
			// The sign takes the fourth slot but is no digit, so -123 shows no thousands comma.
			value.value = -123;
			Assert.Equal(value.spriteMinus, value.images[3].sprite);
			// The ones digit 3 of -123 lands in slot 0.
			Assert.Equal(value.spriteNumbers[3], value.images[0].sprite);
			Assert.False(value.commas[0].gameObject.activeSelf);

			var count = go.AddComponent<ImageCount>();
			count.images = value.images;
			count.spacing = 10;
			count.align = ImageCount.Align.Top;
			count.count = 3;
			// The third image sits two steps of 110 below the first, which fits a 100-high image
			// plus the spacing of 10.
			Assert.Equal(-220f, count.images[2].transform.localPosition.y);
			// With count 3, the fourth image is hidden.
			Assert.False(count.images[3].gameObject.activeSelf);
		}
	}
}
