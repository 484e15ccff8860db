/// <summary>
/// ドロップ種別 (DropData.drop_type の値)
/// ShootingTargetPartsManager compares drop_type with a part's ShootingDB.DropType as ints, so the
/// values follow DropType. Money is the score drop (1: "10にゃんこ") and Item the item drop (2); Stamp
/// (Count, 3) and Chara (Pile, 4) are chosen: nothing in the code fixes them.
/// </summary>
public enum TargetDropType
{
	Money	= 1,
	Item	= 2,
	Stamp	= 3,
	Chara	= 4,
}
