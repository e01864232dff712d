/*
 * Carries one arc's part and instance names together with its radius, centre, length, axis and
 * angle, as read-write properties that callers fill in, while the static helpers take a CATIA
 * selection as their input.
 */
using Microsoft.Extensions.DependencyInjection;
using CatiaInterop.Shared.CatiaInvokers;
using ProductStructureTypeLib;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Numerics;
namespace System.Windows.Xaml.Models
{
    public class ArcInfo
    {
        private string _partNumber;
        private double _radius;
        /// <summary>
        /// Centre and axis use System.Numerics Vector3, which stores single-precision floats, while
        /// radius, length and angle are doubles.
        /// </summary>
        private Vector3 _center;
        private double _length;
        private Vector3 _axis;
        private double _angle;

        public ArcInfo()
        {

        }

        /// <summary>
        /// The body assigns nothing, so an instance built this way keeps default values (null
        /// names, zero numbers and zero vectors) until its properties are set.
        /// </summary>
        public ArcInfo(INFITF.SelectedElement selectedElement, Matrix4x4 invertMatrixToPart, Product prodcut = null)
        {
        }

        public string PartNumber { get => _partNumber; set => _partNumber = value; }
        public string InstanceName { get; set; }
        public double Radius { get => _radius; set => _radius = value; }
        public Vector3 Center { get => _center; set => _center = value; }
        public double Length { get => _length; set => _length = value; }
        public Vector3 Axis { get => _axis; set => _axis = value; }
        public double Angle { get => _angle; set => _angle = value; }

        /// <summary>
        /// 此方法用于点击按钮获取
        /// </summary>
        public static ArcInfo GetArcInfoForSingleArc(INFITF.SelectedElement arc) => null;


        /// <summary>
        /// 此方法用于点击生成BUSHING时使用
        /// </summary>
        public static List<ArcInfo> GetArcInfoFromSelectedPlan(INFITF.SelectedElement selectedPlane)
        {
            return null;
        }

        private static MECMOD.HybridBody GetHybridBodyFromSelection(INFITF.SelectedElement selectElement)
        {
            return null;
        }
    }
}
