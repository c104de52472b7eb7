// Stand-in for the Facebook SDK's result type (a declaration only, not its code): src/Facebook
// names it as the bound of FacebookDelegate<T>.
namespace Facebook.Unity {

    public interface IResult { }
}
