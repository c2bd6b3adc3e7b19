/*
 * Demonstrates a field-wise + operator. Start builds two instances that each hold 1, 2 and 3, adds
 * them and prints "2,4,6".
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    int id;
    int count;
    int value;

    /// <summary>
    /// The private constructor allows creation only inside the class, as in the operator and in
    /// Start.
    /// </summary>
    private Test() { }

    public static Test operator +(Test a,Test b)
    {
        return new Test()
        {
            id = a.id + b.id,
            count = a.count + b.count,
            value = a.value + b.value
        };
    }
    void Start()
    {
        Test t_a = new Test();
        t_a.id = 1;
        t_a.count = 2;
        t_a.value = 3;

        Test t_b = new Test();
        t_b.id = 1;
        t_b.count = 2;
        t_b.value = 3;

        Test t_c = t_b + t_a;    

        print(string.Format("{0},{1},{2}",t_c.id,t_c.count,t_c.value));
    }
}
