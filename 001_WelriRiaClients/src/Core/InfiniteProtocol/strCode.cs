namespace WelriRia.Clients.Core.InfiniteProtocol
    {
    /// <summary>
    /// Response status codes; Complete is 0 and the rest follow in declaration order, so inserting
    /// a member shifts every later code.
    /// </summary>
    public enum strCode
        {
        Complete = 0,   // 获取完成
        Failure,        // 获取错误
        Interrupt,      // 获取中断
        Continue,       // 继续处理
        Success,		//	成功
        NoExist,		//	不存在
        DataErr,		//	数据错误
        OffSuccess,	//	下线成功
        OffFail,		//	下线失败
        OffForce,		//	强制下线
        OffDead,		//	死亡下线
        TimeOut,		//	超时
        True,			//	身份真
        False,			//	身份假
        UserOrNameError,		//	用户名或密码错误
        UserIsOnLine,			//	用户已在线
        }
    }
