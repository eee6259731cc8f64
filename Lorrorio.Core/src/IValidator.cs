/*
 * Checks an arbitrary object and reports the outcome as a ReturnCode.
 */
namespace Lorrorio.Core
{
    public interface IValidator
    {
        ReturnCode Validate(object itemToValidate);
    }
}
