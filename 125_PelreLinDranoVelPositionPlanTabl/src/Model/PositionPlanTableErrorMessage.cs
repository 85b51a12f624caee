/*
 * Carries one error record as three settable values: an item string, a column number and a code.
 */
using System;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    public class PositionPlanTableErrorMessage
    {
        public String PPT_ErrorItemStr { get; set; }
        public int PPT_ErrorCol { get; set; }
        public int PPT_ErrorCode { get; set; }
        /// <summary>
        /// Starts with an empty item string and -1 for column and code until callers set them.
        /// </summary>
        public PositionPlanTableErrorMessage()
        {
            PPT_ErrorItemStr = "";
            PPT_ErrorCode = -1;
            PPT_ErrorCol = -1;
        }
    

    }









}
