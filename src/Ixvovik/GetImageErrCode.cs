/*
 * Image fetch result: success is zero, and fail, one, is the only other value.
 */
namespace Ixvovik
{   
    public enum GetImageErrCode
    {
        success = 0,
        fail,
    }
}
