/*
 * Turns a level number into the label shown for it, with separate tables for regular and extra
 * levels. Both tables are filled on the first call and reused afterwards. A number missing from
 * the chosen table falls back to its own decimal text.
 */
using System.Collections.Generic;
using UnityEngine;
//IGNORE GENERATION
public static class EgyptLevelNames{
	/// <summary>
	/// Regular-level table, built lazily inside getLevelName; keys 1 to 51 map to their own digits.
	/// </summary>
	private static Dictionary<int,string> myLevelNumName;
	/// <summary>
	/// Defaults to the regular table. Example: getLevelName(52, true) returns "2" from the extra
	/// table, while getLevelName(52) misses the regular table and returns "52".
	/// </summary>
	public static string getLevelName(int levelNum , bool isExtraLevel = false){
		// The null checks keep the Add calls from running a second time, which would throw on the
		// duplicate keys.
		if(myLevelNumName==null){
			myLevelNumName = new Dictionary<int,string>();
			 myLevelNumName.Add(1,"1");
			 myLevelNumName.Add(2,"2");
			 myLevelNumName.Add(3,"3");
			 myLevelNumName.Add(4,"4");
			 myLevelNumName.Add(5,"5");
			 myLevelNumName.Add(6,"6");
			 myLevelNumName.Add(7,"7");
			 myLevelNumName.Add(8,"8");
			 myLevelNumName.Add(9,"9");
			 myLevelNumName.Add(10,"10");
			 myLevelNumName.Add(11,"11");
			 myLevelNumName.Add(12,"12");
			 myLevelNumName.Add(13,"13");
			 myLevelNumName.Add(14,"14");
			 myLevelNumName.Add(15,"15");
			 myLevelNumName.Add(16,"16");
			 myLevelNumName.Add(17,"17");
			 myLevelNumName.Add(18,"18");
			 myLevelNumName.Add(19,"19");
			 myLevelNumName.Add(20,"20");
			 myLevelNumName.Add(21,"21");
			 myLevelNumName.Add(22,"22");
			 myLevelNumName.Add(23,"23");
			 myLevelNumName.Add(24,"24");
			 myLevelNumName.Add(25,"25");
			 myLevelNumName.Add(26,"26");
			 myLevelNumName.Add(27,"27");
			 myLevelNumName.Add(28,"28");
			 myLevelNumName.Add(29,"29");
			 myLevelNumName.Add(30,"30");
			 myLevelNumName.Add(31,"31");
			 myLevelNumName.Add(32,"32");
			 myLevelNumName.Add(33,"33");
			 myLevelNumName.Add(34,"34");
			 myLevelNumName.Add(35,"35");
			 myLevelNumName.Add(36,"36");
			 myLevelNumName.Add(37,"37");
			 myLevelNumName.Add(38,"38");
			 myLevelNumName.Add(39,"39");
			 myLevelNumName.Add(40,"40");
			 myLevelNumName.Add(41,"41");
			 myLevelNumName.Add(42,"42");
			 myLevelNumName.Add(43,"43");
			 myLevelNumName.Add(44,"44");
			 myLevelNumName.Add(45,"45");
			 myLevelNumName.Add(46,"46");
			 myLevelNumName.Add(47,"47");
			 myLevelNumName.Add(48,"48");
			 myLevelNumName.Add(49,"49");
			 myLevelNumName.Add(50,"50");
			 myLevelNumName.Add(51,"51");
		}
		// Extra-level keys 1 to 20 keep their digits, while 51, 52 and 53 are relabelled "1", "2"
		// and "3".
		if(myExtraLevelNumName==null){
			myExtraLevelNumName = new Dictionary<int,string>();
			 myExtraLevelNumName.Add(1,"1");
			 myExtraLevelNumName.Add(2,"2");
			 myExtraLevelNumName.Add(3,"3");
			 myExtraLevelNumName.Add(4,"4");
			 myExtraLevelNumName.Add(5,"5");
			 myExtraLevelNumName.Add(6,"6");
			 myExtraLevelNumName.Add(7,"7");
			 myExtraLevelNumName.Add(8,"8");
			 myExtraLevelNumName.Add(9,"9");
			 myExtraLevelNumName.Add(10,"10");
			 myExtraLevelNumName.Add(11,"11");
			 myExtraLevelNumName.Add(12,"12");
			 myExtraLevelNumName.Add(13,"13");
			 myExtraLevelNumName.Add(14,"14");
			 myExtraLevelNumName.Add(15,"15");
			 myExtraLevelNumName.Add(16,"16");
			 myExtraLevelNumName.Add(17,"17");
			 myExtraLevelNumName.Add(18,"18");
			 myExtraLevelNumName.Add(19,"19");
			 myExtraLevelNumName.Add(20,"20");
			 myExtraLevelNumName.Add(51,"1");
			 myExtraLevelNumName.Add(52,"2");
			 myExtraLevelNumName.Add(53,"3");
		}
		// Fallback label; the lookups below overwrite it only when the key exists, so
		// getLevelName(30, true) returns "30".
		string name = levelNum.ToString();
		if(isExtraLevel==true && myExtraLevelNumName.ContainsKey(levelNum)) {
			myExtraLevelNumName.TryGetValue(levelNum,out name);
		}else if(isExtraLevel==false&& myLevelNumName.ContainsKey(levelNum)) {
            myLevelNumName.TryGetValue(levelNum, out name);
        }
        return name;
    }

    /// <summary>
    /// Declared after the method, but as a static field it is already null before the first call,
    /// so the lazy fill above still runs.
    /// </summary>
    private static Dictionary<int, string> myExtraLevelNumName;
}
