namespace NoahWebIntegration
{
}
