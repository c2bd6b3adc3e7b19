/*
 * A serializable holder for one Car template reference.
 */
using System;

[Serializable]
public class CarTemplates
{
    public Car Template;
}
