namespace ModelCheck.Utility
{
    /// <summary>
    /// 同类构件重叠的判断方式：实体相交、定位线平行、定位线垂直、实体相交且定位线平行
    /// </summary>
    public enum IntersectCheckType
    {
        eBodyIntersect,
        eLineParallel,
        eLinePerpendicular,
        eBodyIntersectAndLineParallel
    }
}
