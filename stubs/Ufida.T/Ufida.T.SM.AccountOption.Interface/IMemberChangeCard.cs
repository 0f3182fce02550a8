// Stand-in for Ufida.T.SM.AccountOption.Interface.IMemberChangeCard, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.AccountOption.Interface
{
    public interface IMemberChangeCard
    {
        void Create(Ufida.T.SM.AccountInfo.DTO.MemberChangeCardDTO memberChangeCardDTO);

        dynamic GetInstance(Ufida.T.AA.DR.DTO.MemberDTO memberDTO);
    }
}
