/// <summary>
/// Holds the level layouts of this set as static data, in the same form as revenge: each string is
/// one level of 16 rows of 28 characters with no separators.
/// </summary>
public class classic
{
	public static string[] maps =
	{
		"                   S                           S                           S           $       0       S    $   #####H#############@####H###     H                  H        H     $            H        H##########--------H        H                  H     $  H         $        H   ##########H######H#########@          H      H                    H      H               &    H   $  H     $    ############################@@@@@@@@@@@@@@@@@@@@@@@@@@@@",
		"  S                           S                           S   $   0                   S #####H#######--------H    S      H               H    S   $  H    $          H  @@@@#####H#####H##########           H     H         H           H     H    $    H   ------  H     H#########H         H H     H         H     $   H H     H     $   H  ###########H######H#########           H      H   &     #########################H##@@@@@@@@@@@@@@@@@@@@@@@@@@@@"
	};
}
