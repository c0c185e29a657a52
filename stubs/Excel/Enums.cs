// Stand-in for the enumerations and constants of Excel's interop assembly: only those that the add-ins name.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlDirection { xlDown = -4121, xlToLeft = -4159, xlToRight = -4161, xlUp = -4162 }
    public enum XlCalculation { xlCalculationAutomatic = -4105, xlCalculationManual = -4135, xlCalculationSemiautomatic = 2 }
    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }
    public enum XlPasteType { xlPasteAll = -4104, xlPasteFormats = -4122, xlPasteValues = -4163, xlPasteValuesAndNumberFormats = 12 }
    public enum XlPasteSpecialOperation { xlPasteSpecialOperationNone = -4142 }
    public enum XlBordersIndex { xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9, xlEdgeRight = 10 }
    public enum XlLineStyle { xlContinuous = 1, xlLineStyleNone = -4142 }
    public enum XlBorderWeight { xlThin = 2, xlMedium = -4138, xlThick = 4 }
    public enum XlPattern { xlPatternSolid = 1, xlPatternNone = -4142 }
    public enum XlColorIndex { xlColorIndexAutomatic = -4105, xlColorIndexNone = -4142 }
    public enum XlPageOrientation { xlPortrait = 1, xlLandscape = 2 }
    public enum XlOrder { xlDownThenOver = 1, xlOverThenDown = 2 }
    public enum XlPrintLocation { xlPrintNoComments = -4142, xlPrintSheetEnd = 1, xlPrintInPlace = 16 }
    public enum XlPrintErrors { xlPrintErrorsDisplayed = 0, xlPrintErrorsBlank = 1 }
    public enum XlFixedFormatType { xlTypePDF = 0, xlTypeXPS = 1 }
    public enum XlFixedFormatQuality { xlQualityStandard = 0, xlQualityMinimum = 1 }
    public enum Constants { xlBottom = -4107, xlCenter = -4108, xlLeft = -4131, xlRight = -4152, xlTop = -4160 }
}
