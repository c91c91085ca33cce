/*
 * Turns database skill types into display skill IDs and merges two characters' skills for a
 * combined unit. Each ID pair is a base level and an upgraded level one higher. Merging replaces a
 * big bullet plus a scattering bullet with the composition skill and upgrades any ID held twice.
 */
using System.Collections.Generic;
using System.Linq;

public class SpecialSkillDisplay
{
	public enum ID
	{
		None						= 0,
		/// <summary>
		/// Passive, Active and Composition share their values with the first skill of their group,
		/// so they compare equal to it.
		/// </summary>
		Passive						= 1,

		//パッシブスキル

		PassiveCharisma				= 1,
		PassiveCharisma2			= 2,

		PassiveStealth				= 3,
		PassiveStealth2				= 4,

		PassiveRejuvenation			= 5,
		PassiveRejuvenation2		= 6,

		PassiveHealing				= 7,
		PassiveHealing2				= 8,

		PassiveIronWall				= 9,
		PassiveIronWall2			= 10,

		PassiveMelee				= 11,
		PassiveMelee2				= 12,

		//通常スキル
		Active						= 101,

		ActiveBigBullet				= 101,
		ActiveBigBullet2			= 102,

		ActiveScatteringBullet		= 103,
		ActiveScatteringBullet2		= 104,

		//特殊処理
		Composition					= 201,
		CompositionBarrage			= 201
	}

	//DB側と表示側でスキルの水準を合わせるための配列
	private static ID[] convertMap = new[]
	{
		ID.None, 
		ID.Passive, 
		ID.PassiveStealth,
		ID.PassiveRejuvenation,
		ID.PassiveHealing,
		ID.PassiveIronWall,
		ID.PassiveMelee,
		ID.ActiveScatteringBullet,
		ID.Active,
	};
	/// <summary>
	/// The SkillType value indexes convertMap, and values outside the map or mapping to None are
	/// dropped; index 1, for example, gives Passive, which equals PassiveCharisma.
	/// </summary>
	public static List<ID> Convert(SkillType[] src)
	{
		var dst = new List<ID>();

		if (src == null)
		{
			return dst;
		}

		//DB内のスキルIDを、表示用のスキルIDに変換
		foreach (var item in src)
		{
			var id						= ID.None;
			var index					= (int)item;

			if (0 <= index && index < convertMap.Length)
			{
				id						= convertMap[index];

				if (id != ID.None)
				{
					dst.Add(id);
				}
			}
		}
		//スキル番号順に並び変える
		dst.Sort();

		return dst;
	}
	//--------------------------------------------------
	/// <summary>
	/// 合体スキル対応
	/// </summary>
	public static List<ID> Convert(SkillType[] src1, SkillType[] src2)
	{
		//一旦表示用リストに変換してから、合体スキルと重複を確認する
		var combineList				= Convert(src1).Concat(Convert(src2)).ToList();


		var activeID				= ID.Active;
		var scatteringBulletID		= ID.ActiveScatteringBullet;
		var compositionID			= ID.Composition;

		//大弾スキルを保持している
		if (combineList.Exists(x => (x == activeID)) &&
		//拡散弾スキルを保持している
			combineList.Exists(x => (x == scatteringBulletID)))
		{
			//両方を保持していたら、2つを取り除いて合体スキルに置き換える
			combineList.Remove(activeID);
			// List.Remove takes only the first match, so two big bullets and one scattering bullet
			// leave one big bullet beside Composition.
			combineList.Remove(scatteringBulletID);

			combineList.Add(compositionID);
		}

		var result					= new List<ID>();

		foreach (var id in combineList.Distinct())	//重複ナシ取得
		{
			//同じスキルIDの保持個数を確認
			var haveCount = combineList.FindAll(x => (x == id)).Count;

			if (haveCount >= 2)	        //指定したスキルIDを2つ以上保持している
			{
				// Example: PassiveHealing (7) from both lists appears twice and becomes
				// PassiveHealing2 (8), while a lone Active stays 101.
				result.Add(id + 1); //1つ上の段階のスキルIDにする
			}
			else
			{
				result.Add(id);
			}
		}

		//スキル番号順に並び変える
		result.Sort();

		return result;
	}
}
