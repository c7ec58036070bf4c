// Stand-in for Prime31's P31Error (plain stand-in, not the vendor's code): the error of a failed Facebook login,
// which the stand-in never makes.
public class P31Error
{
}
