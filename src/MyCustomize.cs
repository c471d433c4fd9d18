namespace MyCustomize
{
}
