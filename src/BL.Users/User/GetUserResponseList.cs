/*
 * Is a list of user responses that also stores a GetUserOrderByEnum value, OrderBy, with its
 * items. The shown code keeps this value but never sorts the items by it.
 */
using System.Collections.Generic;
using PostSharp.Patterns.Diagnostics;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Enums.AdlUser;
using ADLResources;
using WeR.Infrastructure.Enums.User;

namespace BL.Users.User
{
    [Log]
    public class GetUserResponseList : List<IGetUserResponse>, IGetUserResponseList
    {
        private GetUserOrderByEnum _orderBy;
        public GetUserOrderByEnum OrderBy
        {
            get { return _orderBy; }
            set { _orderBy = value; }
        }
    }
}
