/*
 * Holds UtilCls, an internal class with one static helper, ResizeArray, which returns at once
 * without touching its arguments.
 */
using PostSharp.Aspects;
using PostSharp.Extensibility;
using PostSharp.Reflection;
using SbApi;
using System;
using System.Xml.XPath;
using WeR.Infrastructure;
using WeR.Infrastructure.Algorithm.BL;
using WeR.Infrastructure.Algorithm.Calndr;
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Data;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using static WeR.Infrastructure.Web.WebReportBase;

namespace BL.Analysis.ProcessTypes
{
    #region   UtilCls 

    class UtilCls
    {
        #region Attributes

        #endregion

        #region Methods

        #region ResizeArray

        /// <summary>
        /// The Array is passed by value, so this method could never rebind the caller's variable to
        /// a new array; the caller holds the same object afterwards.
        /// </summary>
        [WeRLogicalUnit()]
        public static void ResizeArray(Array sync, int iArraySize)
        {
            return;
        }
        #endregion

        #endregion
    }
    #endregion
}
