/// <summary>
/// Holds the level layouts of this set as static data, in the same form as revenge: each string is
/// one level of 16 rows of 28 characters with no separators.
/// </summary>
public class championship
{
	public static string[] maps =
	{
		"S                          SS                          SS  $       0     0      $  SS####H###############H#####SS    H               H     SS    H  $  -------   H  $  S@@@@@H@@@@@@     @@@@H@@@@@@     H         $     H           H    ####H####  H        $  H        H      H   $  #####H####----H------H######     H        H                  H        H                & H   $    H     $       ############################@@@@@@@@@@@@@@@@@@@@@@@@@@@@",
		"           S                           S                  $    0   S       0    $   H##########S##########H#####H          S          H     H   $  ----S---   $   H     H######H###S###H######H#####       H   S   H      H        $   H       H   $  H     @@@@@@@H@@@@@@@H@@@@@@H@@@@@       H       H      H       -----H       -------H            H              H       &    H    $         H  $  ############################@@@@@@@@@@@@@@@@@@@@@@@@@@@@"
	};
}
