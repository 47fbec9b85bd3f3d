/*
 * Keeps a table pairing editor tile names with map characters, plus the same characters in the
 * same order as a bare array, so a character's index there equals the _base code
 * loadmap.CreateTile assigns.
 */
using UnityEngine;

public class edit
{
    public static tileInfo[] tileInfo =
    {
        new tileInfo{key="eraser"		, value =' '},
		new tileInfo{key="brick"		, value ='#'},
		new tileInfo{key="solid"		, value ='@'},
		new tileInfo{key="ladder"		, value ='H'},
		new tileInfo{key="rope"			, value ='-'},
		new tileInfo{key="trapBrick"	, value = 'X'},
		new tileInfo{key="hladder"		, value = 'S'},
		new tileInfo{key="gold"			, value = '$'},
		new tileInfo{key="guard1"		, value = '0'},
		new tileInfo{key="runner1"		, value = '&'}
    };

    public static char[] tileIdMapping = new char[] {' ','#','@','H','-','X','S','$','0','&'};

    public static void startEditMode()
    {

    }


    public static void createEditMap()
    {

    }

    public static void tile2Id(int tileChar)
    {

    }
}
