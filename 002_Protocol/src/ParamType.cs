/// <summary>
/// 真偽フラグの値 (サーバーが int で返すフラグ)
/// The server's flags come as ints: is_full_collect_heart/coin, time_sale_flg, limited_item_flg
/// and factory_type are compared with these. The mock reply sets is_full_collect_* to 1 for a full
/// collect, and factory_type 1 is the heart factory (StageDialogManager), so True is 1.
/// </summary>
public enum ParamType
{
	False	= 0,
	True	= 1,
}
