/*
 * Holds an immutable pair of an integer code and an info string, both set only by the constructor.
 */
namespace AlsaRo
{
    /// <summary>
    /// 返回消息
    /// </summary>
    public class Result
    {
        public Result(int code, string info)
        {
            this.Code = code;
            this.Info = info;
        }

        public int Code { get; }
        public string Info { get; }
    }
}
