using System;

namespace Dalledor.IPL
{
    using Math = System.Math;
    /// <summary>
    /// Аффинная матрица
    /// </summary>
    public class AffineMatrix
    {
        /// <summary>
        /// Создает аффинную матрицу 3x3 без данных.
        /// </summary>
        public AffineMatrix()
        {
            Width = 3;
            Height = 3;
            Data = null;
        }

        private AffineMatrix(double[] data)
        {
            Width = 3;
            Height = 3;

            // This tests the property, which is always null at this point, not the parameter. As a
            // result the size check below never runs and Data is always set to the argument.
            if(Data == null )
            {
                Data = new double[Width * Height];
            }
            else
            {
                if (data.Length != Width * Height)
                {
                    throw new ArgumentException("Размер данных не соответствует ширине и высоте");
                }
            }

            Data = data;
        }

        public int Width { get; }
        public int Height { get; }
        public double[] Data { get; }

        /// <summary>
        /// Показывает, пуста ли матрица.
        /// </summary>
        public bool IsEmpty
        {
            // The constructors always set 3 for Width and Height, so this property is always
            // false.
            get { return Height == 0 || Width == 0; }
        }

        /// <summary>
        /// The index is x + 3*y, so y selects the row and x selects the column within that
        /// row-major storage. The multiply operator passes (column, row) as (x, y).
        /// </summary>
        public double this[int x, int y]
        {
            get
            {
                // When the public constructor was used, Data is null and any indexing throws.
                return Data[x + Width * y];
            }
            set
            {
                Data[x + Width * y] = value;
            }
        }

        // Единичная матрица.
        public static AffineMatrix Identity()
        {
            return new(new double[9] { 1, 0, 0,
                                       0, 1, 0,
                                       0, 0, 1 });
        }

        /// <summary>
        /// Перенос системы координат.
        /// </summary>
        /// <param name="offsetX">Смещение по оси абсцисс.</param>
        /// <param name="offsetY">Смещение по оси ординат.</param>
        /// <returns>Аффинная матрица</returns>
        public static AffineMatrix Translate(int offsetX, int offsetY)
        {
            // The offsets are negated, so the matrix describes the inverse mapping: it maps
            // destination coordinates back to source coordinates.
            return new(new double[9] { 1, 0, -offsetX,
                                       0, 1, -offsetY,
                                       0 , 0, 1 });                // Признак матрицы аффинных преобразований.
        }

        public static AffineMatrix Translate(AffineMatrix matrix, int offsetX, int offsetY)
        {
            // The new transform is multiplied on the right of the existing matrix.
            return matrix * Translate(offsetX, offsetY);
        }

        ///<summary>
        ///Нормированное масштабирование.
        ///<para> 
        ///scaleX - коэффициент масштабирования по оси абсцисс.
        ///(scaleX > 1) - сжатие;
        ///(scaleX, то равен 1/scaleX от исходного изображения);
        ///(scaleX &lt; 1) - растяжение(scaleX &lt; 1, то равен 1/scaleX от исходного изображения)
        ///</para>
        ///<para> 
        ///scaleY - коэффициент масштабирования по оси ординат.
        ///(scaleY > 1) - сжатие;
        ///(scaleY, то равен 1/scaleY от исходного изображения);
        ///(scaleY &lt; 1) - растяжение(scaleY &lt; 1, то равен 1/scaleY от исходного изображения)
        ///</para>
        ///</summary>
        ///<returns>Аффинная матрица</returns>
        public static AffineMatrix Scale(double scaleX, double scaleY)
        {
            Verify.Argument.IsInRange(scaleX != 0, "scaleX", "scaleX не должен быть равен 0");
            Verify.Argument.IsInRange(scaleY != 0, "scaleY", "scaleY не должен быть равен 0");

            // Storing the reciprocal fits the inverse mapping. For example, scaleX 2 stores 0.5. A
            // zero scale is rejected before this point to avoid division by zero.
            return new(new double[9] { 1 / scaleX, 0, 0,
                                       0 , 1 / scaleY,0,
                                       0, 0 , 1 });               // Признак матрицы аффинных преобразований.
        }

        ///<summary>
        ///Нормированное масштабирование.
        ///<para> 
        ///scaleX - коэффициент масштабирования по оси абсцисс.
        ///(scaleX > 1) - сжатие;
        ///(scaleX, то равен 1/scaleX от исходного изображения);
        ///(scaleX &lt; 1) - растяжение(scaleX &lt; 1, то равен 1/scaleX от исходного изображения)
        ///</para>
        ///<para> 
        ///scaleY - коэффициент масштабирования по оси ординат.
        ///(scaleY > 1) - сжатие;
        ///(scaleY, то равен 1/scaleY от исходного изображения);
        ///(scaleY &lt; 1) - растяжение(scaleY &lt; 1, то равен 1/scaleY от исходного изображения)
        ///</para>
        ///</summary>
        ///<returns>Аффинная матрица</returns>
        public static AffineMatrix Scale(AffineMatrix matrix, double scaleX, double scaleY)
        {
            return matrix * Scale(scaleX, scaleY);
        }

        ///<summary>
        /// Поворот системы координат по радианам.
        /// <para>angle - угол поворота в радианах.</para>
        /// <para> (angle &gt; 0) - по часовой стрелке;</para>
        /// <para> (angle &lt; 0) - против часовой стрелке;</para>
        ///</summary>
        ///<returns>Аффинная матрица</returns>
        public static AffineMatrix RotateR(double angle)
        {
            // The angle is negated, so a positive angle gives sin(-angle) in the first row.
            return new(new double[9] { Math.Cos(-angle), Math.Sin(-angle), 0,
                                      -Math.Sin(-angle), Math.Cos(-angle),0,
                                               0, 0 , 1});            // Признак матрицы аффинных преобразований.
        }

        ///<summary>
        /// Поворот системы координат по радианам.
        /// <para>angle - угол поворота в радианах.</para>
        /// <para> (angle &gt; 0) - по часовой стрелке;</para>
        /// <para> (angle &lt; 0) - против часовой стрелке;</para>
        ///</summary>
        ///<returns>Аффинная матрица</returns>
        public static AffineMatrix RotateR(AffineMatrix matrix, double angle)
        {
            return matrix * RotateR(angle);
        }

        ///<summary>
        /// Поворот системы координат по градусам.
        /// <para>angle - угол поворота в градусах.</para>
        /// <para> (angle &gt; 0) - по часовой стрелке;</para>
        /// <para> (angle &lt; 0) - против часовой стрелке;</para>
        ///</summary>
        ///<returns>Аффинная матрица</returns>
        public static AffineMatrix RotateG(double angle)
        {
            // Converts degrees to radians. For example, 90 becomes π/2.
            return RotateR(angle * Math.PI / 180);
        }

        ///<summary>
        /// Поворот системы координат по градусам.
        /// <para>angle - угол поворота в градусах.</para>
        /// <para> (angle &gt; 0) - по часовой стрелке;</para>
        /// <para> (angle &lt; 0) - против часовой стрелке;</para>
        ///</summary>
        ///<returns>Аффинная матрица</returns>
        public static AffineMatrix RotateG(AffineMatrix matrix, double angle)
        {
            return matrix * RotateG(angle);
        }

        /// <summary>
        /// Нормированный наклон или сдвиг по осям.
        /// <para>
        /// shearX – наклон рёбер изображения
        /// относительно оси AX (под углом больше 0 градусов);
        /// </para>
        /// <para> 
        /// shearY – наклон рёбер изображения
        /// относительно оси AY (под углом больше 0 градусов);
        /// </para>
        /// </summary>
        /// <returns>Аффинная матрица</returns>
        public static AffineMatrix Shear(double shearX, double shearY)
        {
            // Both shear terms are stored negated, to match the inverse-mapping convention used
            // above.
            return new(new double[9] { 1,   -shearX , 0,
                                       -shearY,    1,   0,
                                         0,        0,   1});         // Признак матрицы аффинных преобразований.
        }

        /// <summary>
        /// Нормированный наклон или сдвиг по осям.
        /// <para>
        /// shearX – наклон рёбер изображения
        /// относительно оси AX (под углом больше 0 градусов);
        /// </para>
        /// <para> 
        /// shearY – наклон рёбер изображения
        /// относительно оси AY (под углом больше 0 градусов);
        /// </para>
        /// </summary>
        /// <returns>Аффинная матрица</returns>
        public static AffineMatrix Shear(AffineMatrix matrix, double shearX, double shearY)
        {
            return matrix * Shear(shearX, shearY);
        }

        ///<summary>
        /// Нормированный наклон рёбер изображения относительно оси AX (под углом больше 0 градусов);
        ///</summary>
        ///<returns>Аффинная матрица </returns>
        public static AffineMatrix ShearOXAngleG(double angle)
        {
            // The angle must lie in [0, 90). At 90 degrees the tangent would diverge.
            Verify.Argument.IsInRange(angle >= 0 && angle < 90, "angle", "Недопустимое значение аргумента.");

            double angleRad = angle * Math.PI / 180;

            // -tan(-θ) equals tan θ, so 45 degrees stores 1.
            return new(new double[9] {  1, -Math.Tan(-angleRad), 0,
                                        0,     1,                0,
                                        0,     0,                1}); // Признак матрицы аффинных преобразований.
        }

        ///<summary>
        /// Нормированный наклон рёбер изображения относительно оси AX (под углом больше 0 градусов);
        ///</summary>
        ///<returns>Аффинная матрица </returns>
        public static AffineMatrix ShearOXAngleG(AffineMatrix matrix, double angle)
        {
            return matrix * ShearOXAngleG(angle);
        }

        ///<summary>
        /// Нормированный наклон рёбер изображения относительно оси AY (под углом больше 0 градусов);
        ///</summary>        
        ///<returns>Аффинная матрица </returns>
        public static AffineMatrix ShearOYAngleG(double angle)
        {
            Verify.Argument.IsInRange(angle >= 0 && angle < 90, "angle", "Недопустимое значение аргумента.");

            double angleRad = angle * Math.PI / 180;

            return new(new double[9] { 1,           0, 0,
                                      -Math.Tan(-angleRad),   1,  0,
                                       0,           0, 1});         // Признак матрицы аффинных преобразований.
        }

        ///<summary>
        /// Нормированный наклон рёбер изображения относительно оси AY (под углом больше 0 градусов);
        ///</summary>        
        ///<returns>Аффинная матрица </returns>
        public static AffineMatrix ShearOYAngleG(AffineMatrix matrix, double angle)
        {
            return matrix * ShearOYAngleG(angle);
        }

        /// <summary>
        /// Оператор умножения матриц.
        /// </summary>        
        ///<returns>Аффинная матрица</returns>
        public static AffineMatrix operator *(AffineMatrix matrix1, AffineMatrix matrix2)
        {
            Verify.Argument.IsNotNull(matrix1, "matrix1");
            Verify.Argument.IsNotNull(matrix2, "matrix2");

            // The result starts at all zeros, so the += below is the same as a plain assignment.
            AffineMatrix Result = new(new double[9]);

            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {                    
                    double sum = 0;

                    for (int k = 0; k < 3; k++)
                    {
                        // Standard 3x3 product: each element is row i of matrix1 dotted with
                        // column j of matrix2. Under the indexer's layout, column indices are
                        // passed in the x slot.
                        sum += matrix1[k, i] * matrix2[j, k];
                    }

                    Result[j, i] += sum;
                }
            }

            return Result;
        }
    }
}
