/*
 * An exception that carries a PVPMsgExceptionCode; creating one also reports a pvp_error of kind
 * other, even if it is never thrown.
 */
using UnityEngine;
using System;

namespace Ixvovik
{
    public class PVPMsgException : SystemException
    {
        private PVPMsgExceptionCode _errCode;

        public PVPMsgException(PVPMsgExceptionCode errCode, string message)
            :base(message)
        {
            TalkingDataUtils.pvp_error(TalkingDataUtils.pvp_error_list.other);
            _errCode = errCode;
        }

        public PVPMsgExceptionCode ErrCode
        {
            get { return _errCode; }
        }
    }
}
