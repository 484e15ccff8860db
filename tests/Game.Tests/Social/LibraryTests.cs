using System.Linq;
using Xunit;

namespace Game.Tests.Social
{
	// The library of collected characters (SceneLibrary, LibraryView*, LibraryElement*, LibraryPopup*).
	public class LibraryTests
	{
		[Fact]
		public void CatalogueSortAndPagingFromTheMenu()
		{
			var _scene = SocialWorld.Enter<SceneLibrary>("Library", _m =>
			{
				// The player's library: the second maruneko not met yet.
				PlayerData.f_GetLibraryMarunekoInfo(130001002).maruneko_count = 0;
				_m.OnClick_Library();
			});
			Assert.NotNull(_scene);
			// Each catalogue lists its whole table by id, open where the player's library has it.
			LibraryViewMaruneko _view = _scene.viewMaruneko;
			Assert.Equal(new[] { 130001001, 130001002, 130001003 }, _view.dataList.Select(_d => _d.id));
			Assert.Equal(new[] { true, false, true }, _view.dataList.Select(_d => _d.open));
			Assert.Equal("RegistCount 2 3", _view.summary.text);
			Assert.Equal(3, _view.scrollView.elementCount);
			Assert.Equal(CharacterDB.characterTable.Count(_c => _c.character_id <= 119999999), _scene.viewTamaneko.dataList.Count);
			Assert.Equal(PlayerData.dicLibraryCharacter.Count, _scene.viewTamaneko.dataListOpenCount);

			// The sort button: newest first, then rarest first (then by id).
			_view.OnClick_Sort();
			Assert.Equal(new[] { 130001003, 130001002, 130001001 }, _view.dataList.Select(_d => _d.id));
			_view.OnClick_Sort();
			Assert.Equal(new[] { 130001002, 130001001, 130001003 }, _view.dataList.Select(_d => _d.id));
			Assert.Equal("maruneko-sort-rare", _view.sortButton.text.text);

			// The list's rows: the locked one cannot be tapped, the open one opens its page.
			var _rows = _view.scrollView.layoutGroupItem.elements;
			LibraryPopupMaruneko _popup = _scene.popupMaruneko;
			Assert.Equal(new[] { false, true }, _rows.Take(2).Select(_r => _r.GetComponent<LibraryElementMaruneko>().button.interactable));
			_rows[1].GetComponent<LibraryElementMaruneko>().OnClick(_rows[1]);
			Assert.Same(_popup, GeneralRoot.popup.currentPopup);
			Assert.Equal("まるねこ", _popup.title.text);
			Assert.Equal("1/2", _popup.pageNo.text);
			Assert.Equal("1", _popup.count.text);
			// Paging skips what is locked and goes round.
			_popup.OnClick_PaginateNext();
			Assert.Equal("くろまるねこ", _popup.title.text);
			Assert.Equal("2/2", _popup.pageNo.text);
			_popup.OnClick_PaginateNext();
			Assert.Equal("まるねこ", _popup.title.text);
			_popup.OnClick_PaginatePrev();
			Assert.Equal("くろまるねこ", _popup.title.text);
			Assert.Empty(GameWorld.Errors);
		}
	}
}
